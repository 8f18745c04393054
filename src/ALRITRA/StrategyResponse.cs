using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRITRA
{
    /// <summary>
    /// 服务器应答对象
    /// </summary>
    [Serializable]
    public class StrategyResponse : BaseResponse
    {
        /// <summary>
        /// The inner data is a string, so the strategy list needs a second parse. handle_type says
        /// whether it must be processed first.
        /// </summary>
        public BaseDataStrategy data;
    }

    /// <summary>
    /// 业务侧 data 数据体
    /// </summary>
    [Serializable]
    public class BaseDataStrategy
    {
        /// <summary>
        /// 返回的策略列表数据
        /// </summary>
        public string data;

        /// <summary>
        /// 签名结果
        /// </summary>
        public string sign;

        /// <summary>
        /// 数据处理类型 1-无需处理  0-需要处理
        /// </summary>
        public int handle_type;
    }

    public class StrategyListData
    {
        public List<StrategyItem> items;
    }

    public class StrategyItem
    {
        public string business_code;
        public string version_id;

        public List<StrategyVar> variables;
    }

    /// <summary>
    /// Values stay strings, and callers convert them as needed.
    /// </summary>
    public class StrategyVar
    {
        public string var_key;
        public string var_value;
    }
}
