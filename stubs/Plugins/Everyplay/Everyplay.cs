// Stand-in for the Everyplay SDK: recording state, metadata and the SDK's events; nothing is recorded.
using System.Collections.Generic;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public delegate void RecordingStartedDelegate();
	public delegate void RecordingStoppedDelegate();
	public delegate void UploadDidCompleteDelegate(int videoId);
	public delegate void WasClosedDelegate();

	public static event ReadyForRecordingDelegate ReadyForRecording;
	public static event RecordingStartedDelegate RecordingStarted;
	public static event RecordingStoppedDelegate RecordingStopped;
	public static event UploadDidCompleteDelegate UploadDidComplete;
	public static event WasClosedDelegate WasClosed;

	static bool recording;
	public static int MaxRecordingMinutes { get; private set; }
	public static Dictionary<string, object> Metadata { get; private set; }
	public static bool SharingModalOpen { get; private set; }

	public static bool IsRecording() { return recording; }
	public static void SetMaxRecordingMinutesLength(int minutes) { MaxRecordingMinutes = minutes; }
	public static void SetMetadata(Dictionary<string, object> dict) { Metadata = dict; }
	/// <summary>
	/// Only sets a flag here: no sharing view opens, and since nothing is recorded there is no
	/// video to share.
	/// </summary>
	public static void ShowSharingModal() { SharingModalOpen = true; }

	public static void StartRecording()
	{
		if (recording) return;
		recording = true;
		if (RecordingStarted != null) RecordingStarted();
	}

	public static void StopRecording()
	{
		if (!recording) return;
		recording = false;
		if (RecordingStopped != null) RecordingStopped();
	}

	// Driver/test hooks for what the native SDK reports.
	public static void SetReadyForRecording(bool enabled) { if (ReadyForRecording != null) ReadyForRecording(enabled); }
	public static void CompleteUpload(int videoId) { if (UploadDidComplete != null) UploadDidComplete(videoId); }
	public static void CloseSharingModal()
	{
		SharingModalOpen = false;
		if (WasClosed != null) WasClosed();
	}
}
