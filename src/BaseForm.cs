using System.Windows.Forms;

namespace CampaignGenerator
{
    /// <summary>
    /// The common base of the program's dialogs.
    /// </summary>
    public class BaseForm : Form
    {
    }
}
