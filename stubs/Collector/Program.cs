// Stand-in for the analytics collector and the game's config server, which can't be had here.
// usage: Collector PORT [FOLDER]: listens on 127.0.0.1:PORT; a POST's form field "datas" (a JSON array of
// events) is printed as one line per batch and appended to FOLDER/events.jsonl; a GET serves the file of
// that name from FOLDER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
string folder = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("collector on http://127.0.0.1:" + port + "/, folder " + folder);
int batches = 0;
while (true) {
    HttpListenerContext context = listener.GetContext();
    HttpListenerResponse response = context.Response;
    try {
        if (context.Request.HttpMethod == "POST") {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            using JsonDocument events = JsonDocument.Parse(HttpUtility.ParseQueryString(body)["datas"]);
            var items = events.RootElement.EnumerateArray().ToList();
            Console.WriteLine("batch " + ++batches + ": " + items.Count + " events: " + string.Join(", ", items.Select(e => e.GetProperty("type").GetString())));
            File.AppendAllLines(Path.Combine(folder, "events.jsonl"), items.Select(e => e.GetRawText()));
            response.StatusCode = 200;
        } else {
            string file = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
            response.StatusCode = File.Exists(file) ? 200 : 404;
            if (File.Exists(file)) response.OutputStream.Write(File.ReadAllBytes(file));
            Console.WriteLine("GET " + context.Request.Url.AbsolutePath + ": " + response.StatusCode);
        }
    } catch (Exception e) when (e is JsonException || e is ArgumentNullException || e is InvalidOperationException || e is KeyNotFoundException) {
        Console.WriteLine("bad request: " + e.Message);
        response.StatusCode = 400;
    }
    response.Close();
}
