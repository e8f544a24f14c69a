/*
 * Mutable data holder describing a source printer: its connection unique id, machine type, resin
 * and support id lists, and print mode type. Each field is exposed through a plain get/set
 * property with no validation.
 */
using System.Collections.Generic;
using PJ = PJService.Data;

/// <summary>
/// Source machine state
/// </summary>
public class SourceMachineState
{
  #region Private Members

  private string m_PrinterConnectionUId;
  private int m_MachineTypeId;
  private List<int> m_ResinIds;
  private List<int> m_SupportIds;
  private int m_PrintModeTypeId;

  #endregion Private Members

  #region Constructor / Destructor

  // copy constructor used 
  public SourceMachineState(SourceMachineState machineState)
  {
    // Throws NullReferenceException when machineState is null. The list fields are copied by
    // reference, so the copy and the source share the same ResinIds and SupportIds lists, and
    // adding to one shows up in the other.
    m_PrinterConnectionUId = machineState.m_PrinterConnectionUId;
    m_MachineTypeId = machineState.m_MachineTypeId;
    m_ResinIds = machineState.m_ResinIds;
    m_SupportIds = machineState.m_SupportIds;
    m_PrintModeTypeId = machineState.m_PrintModeTypeId;
  }

  /// <summary>
  /// Chains to the parameterless constructor first, so both lists are allocated before the id is
  /// set.
  /// </summary>
  public SourceMachineState(string printerUniqueId)
    : this()
  {
    m_PrinterConnectionUId = printerUniqueId;
  }

  public SourceMachineState()
  {
    // Lists start empty rather than null, so callers can add ids without a null check; the
    // ResinIds and SupportIds setters can still replace them with null.
    m_ResinIds = new List<int>();
    m_SupportIds = new List<int>();
  }

  #endregion Constructor / Destructor

  #region Public Members

  public string PrinterConnectionUId
  {
    get { return m_PrinterConnectionUId; }
    set { m_PrinterConnectionUId = value; }
  }

  /// <summary>
  /// Machine type Id
  /// </summary>
  public int MachineTypeId
  {
    get { return m_MachineTypeId; }
    set { m_MachineTypeId = value; }
  }

  /// <summary>
  /// Resin indexes
  /// </summary>
  public List<int> ResinIds
  {
    get { return m_ResinIds; }
    set { m_ResinIds = value; }
  }

  /// <summary>
  /// Support type index
  /// </summary>
  public List<int> SupportIds
  {
    get { return m_SupportIds; }
    set { m_SupportIds = value; }
  }

  /// <summary>
  /// Print mode index
  /// </summary>
  public int PrintModeTypeId
  {
    get { return m_PrintModeTypeId; }
    set { m_PrintModeTypeId = value; }
  }

  #endregion Public Members
}
