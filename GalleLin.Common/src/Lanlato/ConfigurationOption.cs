/*
 * Setting keys with explicit values, where 3 is unused, server settings take 9 to 13 and the rest
 * take 1 to 8.
 */
namespace GalleLin.Common.Lanlato {
    public enum ConfigurationOption {
        Unknown = 0,

        TenantID = 1,
        IP = 2,
        Port = 4,
        Encryption = 5,
        Certificate = 6,
        Password = 7,
        DefaultTenant = 8,
        ServerCertificate = 9,
        ServerEncryption = 10,
        ServerIP = 11,
        ServerPassword = 12,
        ServerPort = 13,
    }
}
