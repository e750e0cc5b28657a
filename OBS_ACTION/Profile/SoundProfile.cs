/*
 * Takes two flags in its constructor, whose body is empty.
 */
namespace OBS_ACTION.Profile
{
    internal class SoundProfile
    {
        public SoundProfile(bool useTempo, bool useAntiAliasing) 
        {

        }
    }
}
