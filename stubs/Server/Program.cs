// Stand-in for the servers that can't be had here: the statistics service, Loggly's HTTP inputs and the update download server at once.
// Usage: Server --urls http://127.0.0.1:PORT <folder to serve> <record file>
// Every POST, on any path, is appended to the record file as one JSON line (path, content type, body; for a multipart form
// its fields and each file's field name, file name and text) and answered 200.
// GET and HEAD serve the files of the folder, with Content-Length and byte ranges.
using System.Text.Json;
using Microsoft.Extensions.FileProviders;

var paths = args.Where((arg, i) => !arg.StartsWith("--") && (i == 0 || !args[i - 1].StartsWith("--"))).ToArray();
var folder = Path.GetFullPath(paths[0]);
var recordFile = Path.GetFullPath(paths[1]);
var recordLock = new object();

var app = WebApplication.CreateBuilder(args).Build();

app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(folder), ServeUnknownFileTypes = true });
app.UseRouting();

app.MapPost("/{**path}", async (HttpRequest request) =>
{
    var record = new Dictionary<string, object> { ["path"] = request.Path.Value, ["contentType"] = request.ContentType };
    if (request.HasFormContentType)
    {
        var form = await request.ReadFormAsync();
        record["fields"] = form.ToDictionary(field => field.Key, field => field.Value.ToString());
        var files = new List<object>();
        foreach (var file in form.Files)
        {
            using var reader = new StreamReader(file.OpenReadStream());
            files.Add(new { field = file.Name, name = file.FileName, text = await reader.ReadToEndAsync() });
        }
        record["files"] = files;
    }
    else
    {
        using var reader = new StreamReader(request.Body);
        record["body"] = await reader.ReadToEndAsync();
    }

    lock (recordLock)
    {
        File.AppendAllText(recordFile, JsonSerializer.Serialize(record) + Environment.NewLine);
    }
    return Results.Ok();
});

app.Run();
