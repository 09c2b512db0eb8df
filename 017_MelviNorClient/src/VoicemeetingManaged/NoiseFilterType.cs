namespace MelviNor.Client.VoicemeetingManaged
{
    /// <summary>
    /// 噪声消除算法枚举
    /// </summary>
    public enum NoiseFilterType
    {
        /// <summary>
        /// 声网的新算法（默认）
        /// </summary>
        NoiseSuppressor,
        /// <summary>
        /// 人工智能噪声消除算法
        /// </summary>
        RNN,
        /// <summary>
        /// 不使用噪声消除算法
        /// </summary>
        None,
        InsEnable,
        NsEnable
    }
}
