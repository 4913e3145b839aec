using BJJ.Base.AlipayService;
using System;
using System.Collections.Generic;

namespace BJJ.ConfigTools {
	public static class GYGC
	{
		private static readonly Dictionary<int, String> ErrorMessages = new Dictionary<int, String> {
			{ (int)ErrorCodeEnum.PARAM_NOT_VALIDATED, "充值参数无效，请重新输入" },
			{ (int)ErrorCodeEnum.QR_PARAM_NOT_VALIDATED, "二维码参数无效，请重新充值" }
		};

		/// <summary>
		/// The text of an ErrorCodeEnum code; false for a code it does not know.
		/// </summary>
		public static bool GetErrorMessage(int code, out String msg)
		{
			return ErrorMessages.TryGetValue(code, out msg);
		}
	}
}
