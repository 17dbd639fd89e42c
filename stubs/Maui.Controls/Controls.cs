// Stands in for Microsoft.Maui.Controls where that package cannot be had (no MAUI workload):
// just the members that the TORSARIA library calls. Shell.Current is null unless a caller sets one;
// DisplayAlert writes the alert to standard output.
using System;
using System.Threading.Tasks;

namespace Microsoft.Maui.Controls
{
    public class Page
    {
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Console.WriteLine($"{title}: {message} [{cancel}]");
            return Task.CompletedTask;
        }
    }

    public class Shell : Page
    {
        public static Shell Current { get; set; }

        public Page CurrentPage { get; set; }
    }

    public class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
    }

    public class FileImageSource : ImageSource
    {
        public string File { get; set; }
    }
}
