/*
 * Defines two values, 1 and 2, so a default zero matches neither.
 */
namespace TrustedPlatformManager
{
    public enum ST_TYPE
    {
        USR = 1,
        SYS = 2
    }
}
