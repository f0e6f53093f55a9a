// Stand-in for the multi-case project service (the shell's HysysShellWindow.MultiCaseAndInputLock.cs calls it): answers its status, keeps each posted case file under a new project id, and serves a page for each project.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
WebApplication app = builder.Build();
// Each project is a folder named by its id, holding the case file it was made from.
string projectsFolder = app.Configuration["ProjectsFolder"] ?? Path.Combine(Path.GetTempPath(), "MultiCaseProjects");

app.MapGet("/api/MultiCaseProjectAction/GetStatus", () => Results.Ok());

app.MapPost("/api/MultiCaseProjectAction/CreateNewProject", async (IFormFile file) =>
{
    Guid projectId = Guid.NewGuid();
    string folder = Directory.CreateDirectory(Path.Combine(projectsFolder, projectId.ToString())).FullName;
    using (FileStream stream = File.Create(Path.Combine(folder, Path.GetFileName(file.FileName))))
    {
        await file.CopyToAsync(stream);
    }
    return Results.Json(new { result = projectId.ToString() });
}).DisableAntiforgery();

app.MapGet("/app/multicase/project/:{projectId:guid}", (Guid projectId) =>
{
    string folder = Path.Combine(projectsFolder, projectId.ToString());
    if (!Directory.Exists(folder))
    {
        return Results.NotFound();
    }
    string caseFile = WebUtility.HtmlEncode(Directory.GetFiles(folder).Select(Path.GetFileName).FirstOrDefault());
    return Results.Content("<!DOCTYPE html><html><head><title>Multi-case project " + projectId + "</title></head><body><h1>Multi-case project "
        + projectId + "</h1><p>Case file: " + caseFile + "</p></body></html>", "text/html");
});

app.Run();
