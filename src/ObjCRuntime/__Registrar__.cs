/*
 * Registers this assembly's managed registrar and maps four managed types to fixed numeric ids for
 * the Objective-C runtime. LookupType turns an id into a type handle, and LookupTypeId does the
 * reverse. The two tables must therefore list the same type at the same id. Function lookups are
 * passed on to LookupUnmanagedFunctionImpl.
 */
using System;
using ObjCRuntime;

#pragma warning disable SYSLIB1096 // The managed to native registrar is experimental
[assembly: global::ObjCRuntime.RegistrarAttribute (typeof (global::ObjCRuntime.__Registrar__))]
#pragma warning restore SYSLIB1096 // The managed to native registrar is experimental

namespace ObjCRuntime {
	public sealed partial class __Registrar__ : IManagedRegistrar {

		public __Registrar__ ()
		{
		}

		IntPtr IManagedRegistrar.LookupUnmanagedFunction (string symbol, int id)
		{
			return LookupUnmanagedFunctionImpl (symbol, id);
		}

		RuntimeTypeHandle IManagedRegistrar.LookupType (uint id)
		{
			// Example: id 2 returns ScreenAndAudioCaptureOutputStream, and LookupTypeId maps that
			// type back to 2.
			switch (id) {
			case 0: return typeof(global::DalleRo.AppDelegate).TypeHandle;
			case 1: return typeof(global::DalleRo.SceneDelegate).TypeHandle;
			case 2: return typeof(global::DalleRo.AudioTap.ScreenAndAudioCaptureOutputStream).TypeHandle;
			case 3: return typeof(global::DalleRo.AudioTap.ScreenAndAudioCaptureStreamDelegate).TypeHandle;
			default: return typeof(global::DalleRo.AppDelegate).TypeHandle;
			}
		}

		uint IManagedRegistrar.LookupTypeId (RuntimeTypeHandle handle)
		{
			if (handle.Equals (typeof(global::DalleRo.AppDelegate).TypeHandle)) return 0;
			if (handle.Equals (typeof(global::DalleRo.SceneDelegate).TypeHandle)) return 1;
			if (handle.Equals (typeof(global::DalleRo.AudioTap.ScreenAndAudioCaptureOutputStream).TypeHandle)) return 2;
			if (handle.Equals (typeof(global::DalleRo.AudioTap.ScreenAndAudioCaptureStreamDelegate).TypeHandle)) return 3;
			// Any type other than the four listed yields uint.MaxValue as its id.
			return uint.MaxValue;
		}

		void IManagedRegistrar.RegisterWrapperTypes (System.Collections.Generic.Dictionary<RuntimeTypeHandle, RuntimeTypeHandle> type)
		{
		}

		INativeObject IManagedRegistrar.ConstructNSObject (RuntimeTypeHandle typeHandle, NativeHandle nativeHandle)
		{
			return null!;
		}

		INativeObject IManagedRegistrar.ConstructINativeObject (RuntimeTypeHandle typeHandle, NativeHandle nativeHandle, bool owns)
		{
			return null!;
		}
	}
} 
