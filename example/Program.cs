// Does the phone's part for the app: starts it, then reads "tap X Y", "wait SECONDS" and "back",
// one a line, and prints each address that the frame navigates to.
using System;
using System.Globalization;
using _4_In_A_Row_SL;
using PhoneRuntime;

var app = new App();
app.RootFrame.Navigated += (sender, e) => Console.WriteLine(e.Uri);
Phone.Start(app.RootFrame);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    double Number(int i) => double.Parse(words[i], CultureInfo.InvariantCulture);
    if (words.Length == 0)
        continue;
    if (words[0] == "tap")
        Phone.Tap(Number(1), Number(2));
    else if (words[0] == "wait")
        Phone.Wait(Number(1));
    else if (words[0] == "back" && !Phone.Back())
        break;
}
