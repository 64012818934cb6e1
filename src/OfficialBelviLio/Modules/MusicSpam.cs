/*
 * Declares an empty class in the modules namespace with no members.
 */
namespace OfficialBelviLio.Modules
{
    class MusicSpam
    {
    }
}
