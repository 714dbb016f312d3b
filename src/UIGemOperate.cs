/*
 * Defines a mail record and its attachment entries as they pass through a BitMemStream.
 * Mail.serial handles its fields in a fixed order, then a count, then that many MailAccessory
 * entries, each of which serializes its own two fields.
 */
using System.Collections.Generic;
using ProtoBuf;

public class MailAccessory
{
    /// <summary>
    /// 道具ID
    /// </summary>
    public uint mSheetId;

    /// <summary>
    /// 道具数量
    /// </summary>
    public uint mQuantity;


    public MailAccessory()
    {
    }
    /// <summary>
    /// The stream has no field tags, so the order here must match the peer exactly.
    /// </summary>
    public void serial(ref ZenraLix.BitMemStream impulse)
    {
        impulse.Serial(ref mSheetId);
        impulse.Serial(ref mQuantity);
    }
}

/// <summary>
/// 邮件
/// </summary>
public class Mail
{
    /// <summary>
    /// 邮件id
    /// </summary>
    public ulong mId;

    /// <summary>
    /// 邮件类型
    /// </summary>
    public Common.TMLSMailType mType;

    /// <summary>
    /// 邮件状态
    /// </summary>
    public Common.TMLSMailStatus mState;

    /// <summary>
    /// 发件人
    /// </summary>
    public ulong mSenderId;

    /// <summary>
    /// 发件人名称
    /// </summary>
    public string mSenderName;

    /// <summary>
    /// 邮件标题
    /// </summary>
    public string mMailTitle;

    /// <summary>
    /// 邮件主体
    /// </summary>
    public string mMailBody;

    /// <summary>
    /// 发出时间
    /// </summary>
    public uint mSendTime;

    /// <summary>
    /// 邮件的附件列表
    /// </summary>
    public List<MailAccessory> mAccessories = new List<MailAccessory>();
    public Mail() 
    { 
    }
    public void serial(ref ZenraLix.BitMemStream impulse)
    {
        impulse.SerialUInt64(ref mId);
        // The enum fields travel as int through temporaries and are cast afterwards, so any int
        // value, named in the enum or not, ends up in mType and mState.
        int type = 0;
        impulse.Serial(ref type);
        mType= (Common.TMLSMailType)type;
        int state = 0;
        impulse.Serial(ref state);
        mState=(Common.TMLSMailStatus)state;
        impulse.Serial(ref mSenderId);
        impulse.Serial(ref mSenderName);
        impulse.Serial(ref mMailTitle);
        impulse.Serial(ref mMailBody);
        impulse.Serial(ref mSendTime);
        // The count comes before the entries. Each entry is a new MailAccessory appended to
        // mAccessories, which is not cleared first, so a second call on the same Mail adds to the
        // existing list.
        uint nSize = 0;
        impulse.Serial(ref nSize);
        for (uint i = 0; i < nSize; i++)
        {
            MailAccessory mail = new MailAccessory();
            mail.serial(ref impulse);
            this.mAccessories.Add(mail);
        }
    }
}
