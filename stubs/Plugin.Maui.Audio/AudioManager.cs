// Stand-in for Plugin.Maui.Audio (not served here): the device's speaker, which this machine lacks.
namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

public interface IAudioPlayer
{
    void Play();
}

public class AudioManager : IAudioManager
{
    public static IAudioManager Current { get; } = new AudioManager();

    public IAudioPlayer CreatePlayer(Stream audioStream) => new SilentPlayer();

    /// <summary>Plays nothing: there is no speaker here.</summary>
    class SilentPlayer : IAudioPlayer
    {
        public void Play() { }
    }
}
