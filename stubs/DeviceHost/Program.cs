// Stand-in for the phone (Android), the app's start: it runs RestaurantMAUI in this console.
// Each line read is one user action; the screen is printed after it. End of input quits.
using DeviceHost;

var phone = Phone.Start();
Console.WriteLine(Phone.Help);
Console.WriteLine(phone.Do("show"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine("> " + line);
    Console.WriteLine(phone.Do(line));
}
