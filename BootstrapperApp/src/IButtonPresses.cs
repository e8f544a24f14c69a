/*
 * Declares the events the view raises for its buttons and for language and region choices. Only
 * RegionSelected carries its own argument type; all the others use plain EventArgs.
 */
using System;
using System.Windows;

namespace BootstrapperApp
{
    public interface IButtonPresses
    {
        event EventHandler NextButtonPressed;
        event EventHandler InstallButtonPressed;
        event EventHandler RepairButtonPressed;
        event EventHandler UninstallButtonPressed;
        event EventHandler OpenLogButtonPressed;
        event EventHandler CloseButtonPressed;
        event EventHandler LaunchButtonPressed;
        event EventHandler CancelButtonPressed;
        event EventHandler BackButtonPressed;
        event EventHandler LanguageSelected;
        event EventHandler<RegionSelectedArgs> RegionSelected;
    }
}
