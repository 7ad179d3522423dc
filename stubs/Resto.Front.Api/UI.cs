// Stand-in for the iikoFront API's view manager: popups and the on-screen keyboard asked on the console.
using System;

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        bool ShowYesNoPopup(string title, string message);

        string ShowKeyboard(string name, string initialText, bool isMultiline, int maxLength, bool capitalize, bool isPassword);
    }

    public class ConsoleViewManager : IViewManager
    {
        public bool ShowYesNoPopup(string title, string message)
        {
            Console.WriteLine($"{title}: {message} (y/n)");
            return Console.ReadLine() == "y";
        }

        public string ShowKeyboard(string name, string initialText, bool isMultiline, int maxLength, bool capitalize, bool isPassword)
        {
            Console.WriteLine($"{name} [{initialText}]:");
            return Console.ReadLine();
        }
    }
}
