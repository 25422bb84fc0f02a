/*
 * Lists lock levels valued 0 to 4, with -1 for an invalid level.
 */
namespace VelnefenLibrary
{
    public enum EnumLockLevel
    {
        ReadOnly = 0,
        /// <summary>
        /// Implicit values continue from zero: Production 1, Program 2, Service 3.
        /// </summary>
        Production,
        Program,
        Service,
        User = 4,
        Invalid = -1,
    }
}
