// Stand-in for the tag service that src/Web.cs calls: keeps tags in memory and serves its seven endpoints.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

namespace Stubs
{
    public class TagService
    {
        private record User(string id, string token, string f_name, string l_name, string contact_email, string contact_phone);

        private class Tag
        {
            public string serial, owner, org, image, description;
            public int lost;
        }

        private static readonly User[] users = {
            new User("1", "token-ana", "Ana", "Silva", "ana@example.com", "555-0101"),
            new User("2", "token-ben", "Ben", "Okafor", "ben@example.com", "555-0102"),
        };

        public static WebApplication Start(string url)
        {
            var tags = new ConcurrentDictionary<string, Tag>();
            var app = WebApplication.Create();
            app.Urls.Add(url);

            User Caller(HttpRequest request) =>
                users.FirstOrDefault(u => request.Headers.Authorization == "Bearer " + u.token);

            IResult Reply(string type) =>
                type == null ? Results.Json(new { result = "success" }) : Results.Json(new { result = "error", type });

            // Runs change on a tag that the caller owns; change returns an error type, or null.
            IResult Owned(HttpRequest request, string serial, Func<Tag, string> change)
            {
                if (!tags.TryGetValue(serial, out var tag)) return Reply("unknown tag");
                if (tag.owner != Caller(request).id) return Reply("not the owner");
                return Reply(change(tag));
            }

            app.Use(async (context, next) =>
            {
                if (context.Request.Path != "/tag/info" && Caller(context.Request) == null)
                    context.Response.StatusCode = 401;
                else
                    await next();
            });

            app.MapGet("/tag/info", (string serial) =>
                tags.TryGetValue(serial, out var t)
                    ? Results.Json(new { result = "success", t.serial, t.owner, t.org, t.lost, t.image, t.description })
                    : Reply("unknown tag"));

            app.MapGet("/tag/lost", (HttpRequest request, string serial) =>
                Owned(request, serial, t => { t.lost = 1; return null; }));

            app.MapGet("/tag/found", (HttpRequest request, string serial) =>
                Owned(request, serial, t => { t.lost = 0; return null; }));

            app.MapGet("/user/contact", (string user_id) =>
                users.FirstOrDefault(u => u.id == user_id) is User u
                    ? Results.Json(new { result = "success", u.f_name, u.l_name, u.contact_email, u.contact_phone })
                    : Reply("unknown user"));

            app.MapPost("/tag/create", (HttpRequest request, Dictionary<string, string> body) =>
            {
                var tag = new Tag { serial = body["serial"], owner = Caller(request).id, org = body["org_id"], image = body["image"], description = body["description"] };
                return Reply(tags.TryAdd(tag.serial, tag) ? null : "tag exists");
            });

            app.MapPost("/tag/edit", (HttpRequest request, Dictionary<string, string> body) =>
                Owned(request, body["serial"], t =>
                {
                    if (body["item"] == "image") t.image = body["value"];
                    else if (body["item"] == "description") t.description = body["value"];
                    else return "unknown item";
                    return null;
                }));

            app.MapPost("/tag/transfer", (HttpRequest request, Dictionary<string, string> body) =>
                Owned(request, body["serial"], t =>
                {
                    var to = users.FirstOrDefault(u => u.contact_email == body["owner_email"]);
                    if (to == null) return "unknown user";
                    t.owner = to.id;
                    return null;
                }));

            app.StartAsync().Wait();
            return app;
        }

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080").WaitForShutdown();
        }
    }
}
