namespace Common
{
    /// <summary>
    /// Story guides by name: the name is the key of the entry in the story guide config.
    /// </summary>
    public enum StoryGuideKey
    {
        duan_zao,
        he_cheng,
        ji_cheng,
        jian_ding,
        lian_hua,
        xi_lian,
        xiang_qian,
        xianyou,
        xianyou_yaoqing,
        zhu_ling,
        zhuanhuan,
    }
}
