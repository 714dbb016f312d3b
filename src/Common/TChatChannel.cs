namespace Common
{
    /// <summary>
    /// Chat channels. The speakable ones come first; the slot at speackChannelCount holds the
    /// latest lines of every channel. Channels from clientChannelCount on are not kept.
    /// </summary>
    public enum TChatChannel
    {
        say = 0,
        team,
        guild,
        universe,
        trumpet,
        activity,
        speackChannelCount,
        lastest = speackChannelCount,
        system,
        guildNotice,
        server,
        code,
        groupNotice,
        friend,
        privateChat,
        clintdynstring,
        clientChannelCount,
    }
}
