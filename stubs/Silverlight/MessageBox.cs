// Stand-in for Silverlight's MessageBox: writes it to the console and reads an OK or Cancel answer from the input.
namespace System.Windows
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("MessageBox " + caption + ": " + messageBoxText);
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            Console.WriteLine("OK or Cancel?");
            return Console.ReadLine() == "OK" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        OK,
        Cancel
    }
}
