/*
 * Listens for printer beacons on the local network and raises DeviceAdded once for each newly seen
 * printer uid. A single lazily created instance sets the discovery port from the PjDiscoveryPort
 * app setting and subscribes to the probe's updates; Start and Stop drive the probe. Each beacon's
 * data is split on '|' into a name and a uid, and IPv6 senders are converted to IPv4 text.
 */
using BeaconLib;
using NLog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace PrinterDriverPJ
{
  public class PJDeviceDicovery
  {
    private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Keyed by uid; entries are only ever added, so a printer that goes away and comes back is not
    /// announced again.
    /// </summary>
    private Dictionary<string, PJDeviceInfo> onlinePrinters;

    private static PJDeviceDicovery instance;
    public static PJDeviceDicovery Instance
    {
      get
      {
        if(instance == null)
        {
          instance = new PJDeviceDicovery();
        }
        return instance;
      }   
    }

    /// <summary>
    /// An empty delegate is attached up front so the event can be raised without a null check.
    /// </summary>
    public event EventHandler<PJDeviceDiscoveryEventArgs> DeviceAdded = delegate { };

    private Probe probe = new Probe("PJ_BRISAVIA_PRINTERS");

    protected PJDeviceDicovery()
    {
      try
      {
        Beacon.ConfigureDiscoveryPort(GetDiscoveryPort());
        onlinePrinters = new Dictionary<string, PJDeviceInfo>();
        probe.BeaconsUpdated += Probe_BeaconsUpdated;
      }
      catch (Exception ex)
      {
        logger.Info(ex, "Couldn't configure beaconing.");
      }
    }

    /// <summary>
    /// Falls back to 35891 when the setting is missing or not an integer.
    /// </summary>
    private int GetDiscoveryPort()
    {
      int port;
      if (!Int32.TryParse(ConfigurationManager.AppSettings["PjDiscoveryPort"], out port))
      {
        port = 35891;
      }
      return port;
    }

    /// <summary>
    /// IPv4-mapped addresses convert directly; other addresses go through a DNS lookup that takes
    /// the first IPv4 entry, or an empty string if there is none.
    /// </summary>
    private string GetIP4Address(IPAddress ipAdress)
    {
      string IP4Address = String.Empty;

      if (ipAdress.IsIPv4MappedToIPv6)
      {
        return ipAdress.MapToIPv4().ToString();
      }

      foreach (IPAddress IPA in Dns.GetHostEntry(ipAdress.ToString()).AddressList)
      {
        if (IPA.AddressFamily.ToString() == "InterNetwork")
        {
          IP4Address = IPA.ToString();
          break;
        }
      }
      return IP4Address;
    }

    private void Probe_BeaconsUpdated(IEnumerable<BeaconLocation> beaconLocations)
    {
      foreach (BeaconLocation beaconLocation in beaconLocations)
      {
        string ip = "?";

        try
        {
          ip = beaconLocation.Address.AddressFamily == AddressFamily.InterNetworkV6 ? GetIP4Address(beaconLocation.Address.Address) : beaconLocation.Address.Address.ToString();

          string[] data = beaconLocation.Data.Split('|');

          var uid = data[1];

          // Known uids are skipped before the event fires, so subscribers see each uid once.
          if (onlinePrinters.ContainsKey(uid))
          {
            continue;
          }

          string name = data[0];

          PJDeviceInfo machine = new PJDeviceInfo()
          {
            IP = ip,
            Name = name,
            UID = uid
          };

          // The event is raised before the uid is recorded, so if a handler throws, the catch
          // below logs it and a later beacon raises the event again.
          DeviceAdded(this, new PJDeviceDiscoveryEventArgs(machine));

          onlinePrinters.Add(uid, machine);
        }
        catch (EndpointNotFoundException)
        {
          logger.Info("PJ Job Manager at {0} not responding", ip);
        }
        catch (Exception ex)
        {
          logger.Error(ex);
        }
      }
    }

    public void Start()
    {
      if (null != probe)
      {
        try
        {
          probe.Start();
          logger.Info("PJ discovery probe started");
        }
        catch (Exception ex)
        {
          logger.Error(ex, "Failed to start beaconing");
        }
      }
    }

    public void Stop()
    {
      if (null != probe)
      {
        try
        {
          probe.Stop();
        }
        catch (Exception ex)
        {
          logger.Error(ex, "Failed to stop beaconing.");
        }
      }
    }
  }

  public class PJDeviceDiscoveryEventArgs : EventArgs
  {
    public PJDeviceDiscoveryEventArgs(PJDeviceInfo device)
    {
      Device = device;
    }

    public PJDeviceInfo Device { get; protected set; }
  }

  public class PJDeviceInfo
  {
    public string IP { get; set; }
    public string Name { get; set; }
    public string UID { get; set; }
  }
}
