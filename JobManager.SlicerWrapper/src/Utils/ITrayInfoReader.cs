/*
 * Contract reading TrayInfo either from the PFF tray or from an objzf file path.
 */
using Common.Data.Helpers;

namespace JobManager.SlicerWrapper.Utils {
    public interface ITrayInfoReader {
        TrayInfo ReadPffTray();
        TrayInfo ReadObjzfTray(string trayFileFullPath);
    }
}
