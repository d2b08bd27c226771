/*
 * Declares the COM-visible dual interface through which callers reach a component that takes an
 * image as a file path, a base64 string or a camera index and returns a string. Variants add four
 * int offsets, ref strings for extra base64 images, or both. Other members start, stop and capture
 * from cameras by index, and save, load or display base64 images. Only signatures live here; an
 * implementing class supplies all behavior.
 */
using System;
using System.Runtime.InteropServices;

namespace aiAnprX64
{
	/// <summary>
	/// This GUID is the interface's COM identity, and registered clients bind to it. Changing it,
	/// reordering members or changing signatures breaks early-bound callers that rely on the vtable
	/// layout.
	/// </summary>
	[Guid("c362b975-ea8b-4a0c-91c5-1b1a8e45aedc")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[ComVisible(true)]
	public interface IClsAiAnprX64
	{
		/// <summary>
		/// COM has no overloads, so each variant needs its own name and DispId. Late-bound callers
		/// invoke members by these numbers. They must stay unique and unchanged, but need not
		/// follow declaration order, as 10, 11, 12, then 7 shows.
		/// </summary>
		[DispId(10)]
		string numberPlateFromImagePath_1(string inputPath);

		/// <summary>
		/// A ref string is passed in and out across COM, so the caller also receives whatever value
		/// the implementation assigns.
		/// </summary>
		[DispId(11)]
		string numberPlateFromImagePath(string inputPath, ref string plateImageBase64);

		[DispId(12)]
		string numberPlateFromImagePath_2(string inputPath, ref string originalImageBase64, ref string plateImageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset);

		[DispId(7)]
		string numberPlateFromImagePath_3(string inputPath, int topOffset, int bottomOffset, int leftOffset, int rightOffset);

		[DispId(8)]
		string numberPlateFromStringBase64_1(string imageBase64);

		[DispId(13)]
		string numberPlateFromStringBase64(string imageBase64, ref string plateImageBase64);

		[DispId(14)]
		string numberPlateFromStringBase64_2(string imageBase64, ref string originalImageBase64, ref string plateImageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset);

		[DispId(6)]
		string numberPlateFromStringBase64_3(string imageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset);

		[DispId(9)]
		string numberPlateFromCamera_1(int cameraIndex);

		[DispId(15)]
		string numberPlateFromCamera(int cameraIndex, ref string originalImageBase64, ref string plateImageBase64);

		[DispId(16)]
		string numberPlateFromCamera_2(int cameraIndex, ref string originalImageBase64, ref string plateImageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset);

		[DispId(5)]
		string numberPlateFromCamera_3(int cameraIndex, int topOffset, int bottomOffset, int leftOffset, int rightOffset);

		[DispId(20)]
		bool login(string ip, string user, string password, int rtspPort, int cameraIndex);

		[DispId(44)]
		void startDecodeStream(int handle, int cameraIndex);

		[DispId(45)]
		void startDecodeStream_1(int handle, int cameraIndex, string rtspUrl);

		[DispId(22)]
		void stopLive(int cameraIndex);

		[DispId(23)]
		bool saveBitmap(string imageBase64, string fullFileName);

		[DispId(24)]
		bool saveJpg(string imageBase64, string fullFileName);

		[DispId(25)]
		void displayImage(int handle, string imageBase64);

		[DispId(26)]
		string captureImgBase64(int cameraIndex);

		[DispId(27)]
		string loadImageToImgBase64(string fullFileName);

		[DispId(28)]
		void dispose();

		[DispId(29)]
		void setNumberOfCammeras(int numberOfcameras);

		[DispId(30)]
		void setDisplay(int cameraIndex, bool displayValue);

		[DispId(31)]
		void setTruckOnly(bool truckOnly);

		[DispId(32)]
		void setIsCar(bool isCar);

		[DispId(33)]
		void setIsMoto(bool isMoto);

		[DispId(34)]
		void play(int handle, int cameraIndex);

		[DispId(35)]
		void playUrl(int handle, int cameraIndex, string rtspUrl);

		[DispId(36)]
		void stop(int cameraIndex);

		[DispId(37)]
		bool playRtspUrl(int displayControlHandle, int cameraIndex, string cameraRtspUrl, string cameraUser, string cameraPassword);

		[DispId(38)]
		bool cameraError(int cameraIndex);

		[DispId(99)]
		string captureImgBase64Resize(int cameraIndex, int PercentWidth, int PercentHeight);

		/// <summary>
		/// The argument order here is user, password, then link, while playRtspUrl takes the URL
		/// before the credentials. Callers must match each order.
		/// </summary>
		[DispId(89)]
		bool playCaptureCamera(int displayControlHandle, int cameraIndex, string cameraUser, string cameraPassword, string CameraRtspLink);

		[DispId(88)]
		void stopCameraCapture(int cameraIndex);

		[DispId(87)]
		string imageCameraCapture(int cameraIndex);

		[DispId(86)]
		void setDisplayCameraCapture(int cameraIndex, bool displayValue);
	}
}
