// Stand-in for the NormeroDesktop app, which can't be had here: one empty main window, nothing more.
using System.Windows.Forms;

static class NormeroDesktop
{
    static void Main()
    {
        Application.Run(new Form { Text = "NormeroDesktop" });
    }
}
