// Stand-in for the restaurant's ESC/POS printers (port 9100) and print service; not the real printers.
using System.Net;
using System.Net.Sockets;
using System.Text;

class Printers
{
    readonly string dir;
    readonly object gate = new();

    public Printers(string dir)
    {
        this.dir = Path.GetFullPath(dir);
        Console.WriteLine($"Printouts go to {this.dir}");
    }

    public static IPAddress RequireLoopback(string host)
    {
        if (!IPAddress.TryParse(host, out var ip) || ip.AddressFamily != AddressFamily.InterNetwork || ip.GetAddressBytes()[0] != 127)
            throw new ArgumentException($"Only 127.x.x.x addresses are allowed, not '{host}'");
        return ip;
    }

    public void Listen(string name, string address, CancellationToken stop)
    {
        var listener = new TcpListener(RequireLoopback(address), 9100);
        listener.Start();
        Console.WriteLine($"Printer '{name}' listening on {address}:9100");
        stop.Register(listener.Stop);
        _ = Task.Run(async () =>
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(stop); }
                catch (Exception) { return; }
                _ = Task.Run(async () =>
                {
                    using (client)
                    {
                        var bytes = new MemoryStream();
                        // A real ESC/POS printer prints bytes as they arrive and acts on ESC and
                        // GS commands. Here nothing is shown until the sender closes the
                        // connection, and those commands are only written out as markers.
                        await client.GetStream().CopyToAsync(bytes);
                        Print(name, address, Encoding.Latin1.GetString(bytes.ToArray()));
                    }
                });
            }
        });
    }

    public void Print(string name, string address, string text)
    {
        var shown = new StringBuilder($"===== {name} ({address}) {DateTime.Now:yyyy-MM-dd HH:mm:ss} =====\n");
        foreach (var c in text)
            shown.Append(c == 27 ? "<ESC>" : c == 29 ? "<GS>" : (c < 32 && c != '\n') || c == 127 ? $"<0x{(int)c:X2}>" : c.ToString());
        if (text.Length == 0 || text[^1] != '\n')
            shown.Append('\n');
        lock (gate)
        {
            Console.Write(shown);
            Directory.CreateDirectory(dir);
            File.AppendAllText(Path.Combine(dir, name + ".txt"), shown.ToString());
        }
    }
}
