/*
 * Declares an empty internal class named Enums; it has no members.
 */
namespace CymeLio.Helpers
{
    class Enums
    {

    }
}
