/// <summary>
/// Why the award window (PAw_Award) opens; the value is the tab it opens on.
/// </summary>
public enum AwardPromptType
{
    APT_VIP_CARD_COMPLETION = 6,
}
