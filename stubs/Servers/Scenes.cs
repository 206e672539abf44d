// Stand-in for the server the scene loader downloads from (SceneLoader.Server): GET /PLATFORM/NAME.ab answers the scene
// bundle Scenes/PLATFORM/NAME.ab shipped beside the server (a zip in the engine stand-in's bundle layout), else 404.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public static class Scenes
	{
		public static void Map(WebApplication app)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Scenes");
			app.MapGet("/{platform}/{name}.ab", (string platform, string name) =>
			{
				string file = Path.Combine(root, platform, name + ".ab");
				return File.Exists(file) ? Results.File(file, "application/octet-stream") : Results.NotFound();
			});
		}
	}
}
