using System.Windows;

namespace DicomToPrint
{
    public partial class App : Application
    {
    }
}
