using Common;
using FenteDex;

/// <summary>
/// Voice chat messages. There is no voice SDK behind it: a recording is the time between
/// StartRecord and StopRecord, and becomes a chat line naming the record and its length, handed to
/// the window's send function.
/// </summary>
public class VoiceManager : Singleton<VoiceManager>
{
    public delegate void MessageDlg(string privateText, string sendText);
    public delegate void RecordEvent(string recordId, string time);

    private MessageDlg mMessageDlg;
    private RecordEvent mOnPlay;
    private RecordEvent mOnPlayEnd;
    private bool mRecording;
    private float mRecordStart;
    private TChatChannel mChannel;
    private ulong mTargetId;
    private int mRecordCount;

    public static VoiceManager instance
    {
        get { return GetInstance(); }
    }

    public void SetMessageDlg(MessageDlg dlg)
    {
        mMessageDlg = dlg;
    }

    /// <summary>
    /// The functions told when a record starts and stops playing.
    /// </summary>
    public void SetRecordEvent(RecordEvent onPlay, RecordEvent onPlayEnd)
    {
        mOnPlay = onPlay;
        mOnPlayEnd = onPlayEnd;
    }

    public void StartRecord(TChatChannel channel, ulong targetId)
    {
        mRecording = true;
        mRecordStart = UnityEngine.Time.time;
        mChannel = channel;
        mTargetId = targetId;
    }

    public void StopRecord()
    {
        if (!mRecording)
        {
            return;
        }
        mRecording = false;
        int seconds = (int)(UnityEngine.Time.time - mRecordStart + 0.5f);
        if (seconds < 1 || mMessageDlg == null)
        {
            return;
        }
        mRecordCount++;
        string recordId = string.Format("voice{0}_{1}_{2}", (int)mChannel, mTargetId, mRecordCount);
        string text = GetPlayStateString(false, recordId, seconds.ToString());
        mMessageDlg(text, text);
    }

    /// <summary>
    /// The chat text of a record: its mark (playing or not), its length in seconds, its id.
    /// </summary>
    public string GetPlayStateString(bool playing, string recordId, string time)
    {
        string mark = T3StringManager.StringManagerParser.instance().GetStaticStringVal(playing ? "voice_playing" : "voice");
        return string.Format("{0} {1}\" #{2}", mark, time, recordId);
    }

    public void Reset()
    {
        mRecording = false;
        mMessageDlg = null;
        mOnPlay = null;
        mOnPlayEnd = null;
    }
}
