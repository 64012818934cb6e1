/*
 * Declares a class that has only an empty public constructor.
 */
namespace OfficialBelviLio.Modules.Streams
{
    class Stream
    {
        public Stream()
        {
        }   
    }
}
