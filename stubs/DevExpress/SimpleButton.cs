// Stand-in for DevExpress.XtraEditors.SimpleButton, which NuGet does not serve: a plain
// Windows Forms button.
namespace DevExpress.XtraEditors
{
    public class SimpleButton : System.Windows.Forms.Button
    {
    }
}
