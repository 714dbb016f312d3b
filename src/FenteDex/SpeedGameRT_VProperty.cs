namespace FenteDex
{
    /// <summary>
    /// The visual properties of an entity that the server sends. PositionX holds x and z in
    /// centimetres (x in the low 32 bits, z in the high ones); Bars holds a UnionBars, BuffFX a
    /// UnionBuffFX, Property the TProperty flags (bit n for TProperty n).
    /// </summary>
    public enum SpeedGameRT_VProperty
    {
        RTVP_PositionX = 0,
        RTVP_Mode,
        RTVP_Bars,
        RTVP_VPA,
        RTVP_VPB,
        RTVP_VPC,
        RTVP_Target,
        RTVP_Name,
        RTVP_Title,
        RTVP_GuildId,
        RTVP_BuffFX,
        RTVP_Property,
        RTVP_UpdateTick = 59,
    }
}
