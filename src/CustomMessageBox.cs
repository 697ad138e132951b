/*
 * Shows a native Windows message box through user32 and turns the clicked button into a string
 * name. Show parents the box on the active window, combines the button and icon flags into one
 * style value, and maps the returned code to a result name.
 */
using System;
using System.Runtime.InteropServices;


public class CustomMessageBox
{
    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll", SetLastError = true)]
    private static extern int MessageBox(IntPtr hwnd, String lpText, String lpCaption, uint uType);

    public static IntPtr GetWindowHandle() {
        return GetActiveWindow();
    }

    public string Show(string text, string caption, CustomMessageBoxButtons buttons = CustomMessageBoxButtons.OK, CustomMessageBoxIcons icon = CustomMessageBoxIcons.Information)
    {
        try {
            int result = -1;
            string selectedButton = String.Empty;
            // Buttons and icon are OR-ed into one uType, so their enum values must use separate
            // bits for both parts of the chosen style to come through.
            result = MessageBox(GetWindowHandle(), text, caption, (uint)buttons | (uint)icon);

            switch (result)
            {
                case (int)CustomMessageBoxResult.OK:
                    selectedButton = CustomMessageBoxResult.OK.ToString();
                    break;
                case (int)CustomMessageBoxResult.CANCEL:
                    selectedButton = CustomMessageBoxResult.CANCEL.ToString();
                    break;
                case (int)CustomMessageBoxResult.ABORT:
                    selectedButton = CustomMessageBoxResult.ABORT.ToString();
                    break;
                case (int)CustomMessageBoxResult.RETRY:
                    selectedButton = CustomMessageBoxResult.RETRY.ToString();
                    break;
                case (int)CustomMessageBoxResult.IGNORE:
                    selectedButton = CustomMessageBoxResult.IGNORE.ToString();
                    break;
                case (int)CustomMessageBoxResult.YES:
                    selectedButton = CustomMessageBoxResult.YES.ToString();
                    break;
                case (int)CustomMessageBoxResult.NO:
                    selectedButton = CustomMessageBoxResult.NO.ToString();
                    break;
                case (int)CustomMessageBoxResult.TRYAGAIN:
                    // Only this case returns a name with a space instead of the enum's ToString
                    // text.
                    selectedButton = "TRY AGAIN";
                    break;
                // Any code not listed above is reported as OK, so callers can't tell it from a
                // real OK click.
                default:
                    selectedButton = CustomMessageBoxResult.OK.ToString();
                    break;
            }
            return selectedButton;
        }
        catch {
            return string.Empty;
        }
    }

}
