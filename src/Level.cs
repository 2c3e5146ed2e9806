using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AtlasNebula
{
    /// <summary>
    /// Row severity; SsdHealth compares by equality, not by enum order.
    /// </summary>
    enum Level { None, Info, Good, Warn, Bad }
}
