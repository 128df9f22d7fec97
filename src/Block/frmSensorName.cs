namespace Block
{
    using System.Windows.Forms;

    public partial class frmSensorName : Form
    {
        public frmSensorName()
        {
            InitializeComponent();
        }

        // The sensor name, as typed in the text box.
        public string Value
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }
    }
}
