/*
 * Declares the callback signatures used to report results between parts of the program: account
 * and controller changes, outcomes for host, lobby, session and secure-connection requests, editor
 * asset choices, and two callbacks that native code can call.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

public delegate void AccountChangedEvent(IPlatformUser user);

public delegate void AccountPickerCompleteEvent(bool cancelled, IPlatformUser user);

/// <summary>
/// The value is passed by reference, so the callback can change the caller's variable in place.
/// </summary>
public delegate void ActionRef<T>(ref T value);

public delegate void AddComponentResult(bool cancelled, ModReflectedType type);

public delegate void AnimationEventListener(PlayerAnimationEvent anim_event);

public delegate void ChooseAssetCallback(ModAsset ad, Type type, int index = 0);

public delegate void ChunkUpdated(Chunk c);

public delegate void ConnectToHostResult(ConnectToHostResultType result, string msg);

public delegate void ControllerStatusChangedEvent(ulong controllerID, bool connected);

public delegate void CreateLobbyResult(CreateLobbyResultType result, NetworkResultCode resultCode, int hresult);

public delegate void CreateSecureConnectionResult(CreateSecureConnectionResultType result, string msg, IPEndPoint endPoint);

public delegate void CreateSessionResult(CreateSessionResultType result, string msg = "");

public delegate bool CustomAssetFilterCallback(ModAsset od, Type baseType, AssetLocation location, SerializableGuid locationGuid);

public delegate void DataTypeCallback(VisualScripting.BaseDataType dataType);

public delegate void DelayedCall();

/// <summary>
/// StdCall sets the calling convention native code uses to call this delegate. The managed delegate
/// must stay referenced while native code holds the pointer, or the garbage collector may free it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void FileDialogueCallback(NFDResult result, string path);
