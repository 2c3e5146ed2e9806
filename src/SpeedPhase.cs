using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AtlasNebula
{
    /// <summary>
    /// States of a speed test, with Done and Error as distinct endings.
    /// </summary>
    enum SpeedPhase { Idle, Ping, Download, Upload, Done, Error }
}
