/*
 * A bare form whose constructor only sets its name and caption.
 */
using System.Windows.Forms;

namespace VELLENEX
{
    public class Test : System.Windows.Forms.Form
    {
        public Test()
        {
            this.Name = "Test";
            this.Text = "Test";
        }
    }
}
