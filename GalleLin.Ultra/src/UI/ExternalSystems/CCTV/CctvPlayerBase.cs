/*
 * Base for CCTV player user controls, holding an optional alarm time that defaults to null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows.Controls;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV;

public class CctvPlayerBase : UserControl
{
    public DateTime? AlarmTime { get; set; } = null;
}
