// Stand-in for the SWCoreSharp licence library (licence server client), which cannot be had.
// It always refuses: no hardware binding, no offline licence, every registration refused by the
// "server". Nothing passes the licence check with it.
using System;

namespace SWCoreSharp.SWAuthorization.SWAuthClients
{
    /// <summary>授权类型。</summary>
    public enum SWAuthLicenseType
    {
        None,
        Forever,
    }

    /// <summary>客户端的授权错误。</summary>
    public class SWAuthException : Exception
    {
        public SWAuthException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    /// <summary>授权服务器返回的错误。</summary>
    public class SWAuthResponseException : Exception
    {
        public SWAuthResponseException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    /// <summary>
    /// 授权客户端：本机没有任何授权，注册总被拒绝。
    /// </summary>
    public class SWAuthClientBase
    {
        /// <summary>OEM 硬件绑定成功时调用；这里的绑定从不成功。</summary>
        public Action OnHardwareBindingSucceed { get; set; }

        public SWAuthLicenseType LicenseType => SWAuthLicenseType.None;

        public bool IsTrial => false;

        /// <summary>试用剩余天数。</summary>
        public int LicenseParam => 0;

        public bool IsSupportAntiRegister => false;

        public bool VerifyHardwareBinding() => false;

        public void VerifyRegisterOffline()
        {
            throw new SWAuthException("NoLicense", "No licence file on this machine.");
        }

        public void Register(string serialCode)
        {
            throw new SWAuthResponseException("Refused", "The licence server refused the serial code.");
        }

        public void AutiRegister(out string serialCode)
        {
            throw new SWAuthResponseException("Refused", "The licence server refused the deactivation.");
        }
    }
}
