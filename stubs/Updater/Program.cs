// Stand-in for Updater.exe, the separate program that the update hand-off in Activation.loading() starts:
// it moves each file in Update/ over the file of the same name in its working folder, removes Update/
// and prints what it moved. No download, no version check.
using System;
using System.IO;

namespace Updater
{
    static class Program
    {
        static void Main()
        {
            string update = Path.Combine(Environment.CurrentDirectory, "Update");
            foreach (string file in Directory.GetFiles(update))
            {
                string target = Path.Combine(Environment.CurrentDirectory, Path.GetFileName(file));
                File.Delete(target);
                File.Move(file, target);
                Console.WriteLine("Moved " + Path.GetFileName(file));
            }
            Directory.Delete(update, true);
        }
    }
}
