/*
 * Empty subclass of GenericCharacterMain that adds no behavior of its own.
 */
using EntityStates;

namespace Yuumi
{
    internal class CharacterMain : GenericCharacterMain
    {
    }
}
