using BaseLibrary;
using static VelnefenLibrary.MBus;
using IxmeRen;

namespace PageTypeDefinition
{
    // Describes a VELNEFEN device matrix (rows × columns).
    public interface IMatrix
    {
        // Return the page (cell content) at the specified row/column.
        Page Cell(int row, int column);

        // Querying special cells in the matrix
        // Locate the cell that stores the secondary ID of the connected MBus device.
        bool GetMBusSecondaryCell(out int row, out int column);
        // Return the virtual cell id used for the MBus Info Page.
        int GetMBusInfoPageVirtualCellID();
        // Locate the BACnet address cell.
        bool GetBACnetAddressCell(out int row, out int column);
        // Locate the BACnet DeviceInstanceNumber cell.
        bool GetBACnetDINCell(out int row, out int column);
        // Locate the N2Open address cell.
        bool GetN2OpenAddressCell(out int row, out int column);
        // Locate the Modbus address cell.
        bool GetModbusAddressCell(out int row, out int column);
    }

    // Levels that define what a session is allowed to read/write.
    public enum EnumLockLevel
    {
        // For simple end users. Allows basic download of logger data
        ReadOnly = 0,
        // Used by production to configure devices before shipment
        // Allowed: Read only + general hardware configuration
        Production = 1,
        // Used by programming staff to install software updates
        // Allowed: Like production + update MBus address fields
        Program = 2,
        // Used by service technicians, e.g. to read/reconfigure
        // particular devices on an existing installation
        // Allowed: Read all + write everything but lock state and
        // quantities that require device calibration
        Service = 3,
        // Only used by the device manufacturer.
        // Allowed: Read all + full configuration, unlocking any other levels
        User = 4,
        // Invalid lock state
        Invalid = -1
    }

    // Common MBus-like page interface used across page types.
    internal interface IMBusPage
    {
        // Page type identifier.
        byte TypeId { get; }
        // Required lock level to read/write this page.
        EnumLockLevel LockLevel { get; }
        // Actual lock level value stored in device (raw).
        byte ActualLockLevel { get; }
        // Column coordinate on MBus.
        byte Column { get; }
        // Row coordinate on MBus.
        byte Row { get; }
        // Human-readable identifier.
        string Identifier { get; }
        // Short text used for debug/UI output.
        string DebugText { get; }
    }
}
