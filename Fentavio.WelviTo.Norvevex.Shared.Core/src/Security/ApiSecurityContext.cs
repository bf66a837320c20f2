/*
 * Builds an authorization header from the device id by encoding its UTF-8 bytes in Base64 after
 * "bearer "; for example, a device id of "ab" gives "bearer YWI=".
 */
using System;
using System.Text;
using Melrivan.Uncommon.Security;
using Cirrious.CrossCore;
using Acr.MvvmCross.Plugins.DeviceInfo;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Security
{
	public class ApiSecurityContext : ISecurityContext
	{
		public ApiSecurityContext()
		{
		}

		public string GenerateAuthorizationHeader()
		{
			var input = Mvx.Resolve<IDeviceInfoService>().DeviceId;
			byte[] bytes = Encoding.UTF8.GetBytes(input);
			string output = Convert.ToBase64String(bytes);

			return $"bearer {output}";
		}
	}
}
