// Does the back end's part: creates CoreDbContext on CORE_DB_CONNECTION and migrates it.
// Usage: dotnet run --project example [MIGRATION]   (none: all of them; 0: none of them)
using Core.Persistence;
using Microsoft.EntityFrameworkCore;

var options = new DbContextOptionsBuilder<CoreDbContext>()
    .UseNpgsql(Environment.GetEnvironmentVariable("CORE_DB_CONNECTION"))
    .Options;

using var db = new CoreDbContext(options);
db.Database.Migrate(args.FirstOrDefault());

Console.WriteLine("Applied migrations:");
foreach (var migration in db.Database.GetAppliedMigrations())
{
    Console.WriteLine($"  {migration}");
}
