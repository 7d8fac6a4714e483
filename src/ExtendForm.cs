using System.Windows.Forms;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 主窗体的基类
    /// </summary>
    public class ExtendForm : Form
    {
    }
}
