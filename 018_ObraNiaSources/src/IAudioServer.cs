/*
 * Audio server contract with an Init method, the channel info array, and per-channel getters and
 * setters for the record option, the monitoring flag and the name, each addressed by channel
 * number.
 */
namespace ObraNia.Sources
{
    public interface IAudioServer
    {
        void Init();
        AudioChannelInfo[] AudioChannelInfo { get; }
        void SetAudioRecordEnable(int channelNumber, AudioRecordOption value);
        AudioRecordOption GetAudioRecordEnable(int channelNumber);
        void SetAudioMonitorEnable(int channelNumber, bool value);
        bool GetAudioMonitorEnable(int channelNumber);
        void SetAudioChannelName(int channelNumber, string name);
        string GetAudioChannelName(int channelNumber);

    }

}
