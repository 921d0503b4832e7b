/*
 * Creates a 1280x720 engine with three flags set and runs the game in it.
 */
#region Using Statements
using Barrage;
using Barrage.Global;
#endregion

namespace AvatarNinja
{
    static class Program
    {
        static void Main(string[] args)
        {
            Engine engine = new Engine(1280, 720, true, true, true);
            engine.Run(new AvatarNinjaGame());
        }
    }
}
