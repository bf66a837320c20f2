/*
 * Builds the value for an HTTP Authorization header that identifies the registered participant
 * together with the current device, using a device id resolved from the MvvmCross container.
 */
using System;
using System.Text;
using Acr.MvvmCross.Plugins.DeviceInfo;
using Melrivan.Uncommon.Security;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Security
{
    public class ApiParticipantSecurityContext : ISecurityContext
    {
		public string GenerateAuthorizationHeader()
        {
            var deviceId = Mvx.Resolve<IDeviceInfoService>().DeviceId;
            // Joins the participant id and device id with a colon (id 42 on device abc gives
            // 42:abc), which is then UTF-8 encoded and Base64 encoded behind the bearer prefix.
            var detailsSection = string.Format("{0}:{1}", ParticipantSessionState.Instance.RegisteredParticipantId, deviceId);
            var detailsSectionBytes = Encoding.UTF8.GetBytes(detailsSection);
            var detailsSectionEncoded = Convert.ToBase64String(detailsSectionBytes);
            return string.Format("bearer {0}", detailsSectionEncoded);
        }
    }
}
