// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): the entry point.
// SqlServer --port N --pg "<Npgsql connection string>" [--load file.sql ...] [--also-into DATABASE ...]
using SqlServerStandIn;

// Defaults to 14333, where SQL Server defaults to 1433.
int port = 14333;
string pg = null;
var scripts = new List<string>();
var databases = new List<string> { Engine.DefaultDatabase }; // each gets the same scripts
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--port" when i + 1 < args.Length: port = int.Parse(args[++i]); break;
        case "--pg" when i + 1 < args.Length: pg = args[++i]; break;
        case "--load":
            while (i + 1 < args.Length && !args[i + 1].StartsWith("--")) scripts.Add(args[++i]);
            break;
        case "--also-into" when i + 1 < args.Length: databases.Add(args[++i]); break;
        default:
            Console.Error.WriteLine($"unknown argument '{args[i]}'");
            Console.Error.WriteLine("usage: SqlServer --port N --pg \"<Npgsql connection string>\" [--load file.sql ...] [--also-into DATABASE ...]");
            return 2;
    }
}
if (pg == null) { Console.Error.WriteLine("--pg \"<Npgsql connection string>\" is required"); return 2; }
Engine.PostgresConnectionString = pg;
foreach (var database in databases)
foreach (var file in scripts)
{
    try { Engine.LoadScript(file, database); }
    catch (Exception ex)
    {
        Console.Error.WriteLine($"loading {file} into {database} failed:");
        Console.Error.WriteLine(ex.Message);
        if (ex.InnerException != null) Console.Error.WriteLine(ex.InnerException.Message);
        return 1;
    }
}
try
{
    TdsServer.Listen(port, () => { Console.WriteLine("ready"); Console.Out.Flush(); });
}
catch (System.Net.Sockets.SocketException ex)
{
    Console.Error.WriteLine($"cannot listen on 127.0.0.1:{port}: {ex.Message}");
    return 1;
}
return 0;
