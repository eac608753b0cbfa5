/*
 * Declares an internal class with one public method whose body is empty.
 */
namespace Communication
{
    class IPCClient
    {
        public void StartServer()
        {
        }
    }
}
