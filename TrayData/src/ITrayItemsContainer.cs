/*
 * Lets code take the tray items from any Description variant without knowing its profile types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TrayData
{
    public interface ITrayItemsContainer
    {
        IList<TrayItem> TrayItems { get; set; }
    }
}
