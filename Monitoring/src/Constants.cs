/*
 * Holds one shared constant, a buffer size of 16384.
 */
namespace Monitoring
{
    class Constants
    {
        public const int BUFFER_SIZE = 16384;
    }
}
