/*
 * Base constructor that refuses to create any derived manager when the shared login token is null
 * or empty, throwing instead.
 */
using Briteza.Base.CommonDataInfo;

namespace Briteza.Pdm.Addin.Solidworks2018
{
    public class BaseClassVaildLogin
    {
        public BaseClassVaildLogin()
        {
            //检查是否已登录
            if (string.IsNullOrEmpty(BritezaBaseLoginInfo.m_strToken))
            {
                throw new System.Exception("请先登录!");
            }              
        }
    }
}
