/*
 * Holds a native handle to a video capture capabilities query result, exposing its status and
 * capability data and disposing the native object through the VideoManager binding.
 */
using System;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.PInvoke
{
    internal class GetCaptureCapabilitiesResponse : BaseReferenceHolder
    {
        internal GetCaptureCapabilitiesResponse(IntPtr selfPointer): base(selfPointer) {}
        protected override void CallDispose(HandleRef selfPointer) {
            VideoManager.VideoManager_GetCaptureCapabilitiesResponse_Dispose(SelfPtr());
        }
        internal CommonErrorStatus.ResponseStatus GetStatus() {
            return VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetStatus(SelfPtr());
        }
        internal bool RequestSucceeded() {
            // Any status value above zero counts as success; zero and negatives do not.
            return GetStatus() > 0;
        }
        internal NativeVideoCapabilities GetData() {
            return NativeVideoCapabilities.FromPointer(VideoManager
                .VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(SelfPtr()));
        }
        /// <summary>
        /// A zero pointer yields null, so callers must check before use.
        /// </summary>
        internal static GetCaptureCapabilitiesResponse FromPointer(IntPtr pointer) {
            if (pointer.Equals(IntPtr.Zero)) {
                return null;
            }
            return new GetCaptureCapabilitiesResponse(pointer);
        }
    }
}
