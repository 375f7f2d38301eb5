namespace SelvaTec.Common
{
    /// <summary>
    /// The name the effect callers use for SoundManager, which holds the work.
    /// </summary>
    public class EffectSoundManager : SelvaTec.Sound.SoundManager
    {
    }
}
