namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// System commands offered on the device page; each is sent as a fixed IO-Link write.
    /// </summary>
    public enum SystemCommandsEnum
    {
        BackupRestoreStandardsettings = 0,
        BackupRestoreDefaultOperationSet = 1,
        BackupRestoreCustomerArea = 2,
        RestoreCustomerArea = 3,
        LeaveSystemState = 4,
        ReadProductionSettings = 5,
        CPURestart = 6,
        UpdateCustomerArea = 7,
        CalculateChecksum = 8,
        CalculateLinearization = 9
    }
}
