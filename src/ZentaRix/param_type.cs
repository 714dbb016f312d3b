namespace ZentaRix
{
    /// <summary>PBParam.param_type: the text as it is, or a string id to look up.</summary>
    public enum param_type
    {
        param_str = 0,
        param_str_u = 1,
    }
}
