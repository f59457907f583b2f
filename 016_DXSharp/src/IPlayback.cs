/*
 * Playback controls for speed, pausing, stepping by direction and stopping, plus state queries.
 */
namespace DXSharp
{
    public interface IPlayback
    {
        int PlaybackSpeed { get; }

        bool IsPaused { get; }

        bool IsPlaying { get; }

        void Play();

        void Play(int speed);

        void Resume();

        void Step(bool forward);

        void Pause();

        void Stop();
    }
}
