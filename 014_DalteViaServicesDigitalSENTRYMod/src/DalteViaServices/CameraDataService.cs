/*
 * Answers per-camera questions for a connected server by reading its database through the shared
 * context from the base class: address, credentials, input number, description, aspect ratio,
 * storage schedules and multi-stream layout. Queries take the inherited SyncLock, and because C#
 * locks are re-entrant, the nested private helpers can lock again on the same thread. Multi-stream
 * queries first check the database version. When it is below 7.10, they return false, null or an
 * empty list without reading the multi-stream tables. A missing camera gives a sentinel result
 * rather than an exception, but an unauthenticated base makes every entity lookup throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using DalteViaServices.DigitalSENTRYModel;
using DSEntities.Models;

namespace DalteViaServices
{
	public class CameraDataService : DataService, ICameraDataService
	{
		/// <summary>
		/// Compared with a camera's IPType to tell whether it is a Dragonfly camera.
		/// </summary>
		private readonly int _dragonflyGrabberId = 177;
		/// <summary>
		/// Versions compare component by component, so a database at 7.9 is below this, and 7.10 or
		/// 7.11 meet it.
		/// </summary>
		private readonly Version _multiStreamRequiredVersion = Version.Parse("7.10");

		public CameraDataService(string hostnameOrIpAddress, string userName, string password, bool useWindowsAuth) : base(hostnameOrIpAddress, userName, password, useWindowsAuth)
		{
		}

		/// <summary>
		/// Returns -1 when no camera has this id.
		/// </summary>
		public int GetInputNumber(int cameraId)
		{
			IPCamera camera;
			lock (SyncLock)
			{
				camera = GetIPCamera(cameraId);
				return camera != null ? camera.InputNumber : -1;
			}
		}

		/// <summary>
		/// The stored address is trimmed; null means no such camera.
		/// </summary>
		public string GetIPAddress(int cameraId)
		{
			IPCamera camera;
			lock (SyncLock)
			{
				camera = GetIPCamera(cameraId);
				return camera != null ? camera.IPAddress.Trim() : null;
			}
		}

		/// <summary>
		/// Gives an empty string, not null, when the camera is missing.
		/// </summary>
		public string GetCameraDescription(int cameraId)
		{
			IPCamera camera;
            lock (SyncLock)
            {
                camera = GetIPCamera(cameraId);
                return camera != null ? camera.CameraAssignment.Description : "";
            }
        }

		/// <summary>
		/// An immersive multi-stream camera gets a widened ratio from its stream count. Other
		/// cameras use Width over Height in double arithmetic, so 1920 by 1080 gives about 1.78. A
		/// missing camera gives 0.
		/// </summary>
		public double GetAspectRatio(int cameraId)
		{
			lock (SyncLock)
			{
				if (IsMultiStreamImmersive(cameraId))
				{
					return GetMultiStreamAspectRatio(cameraId);
				}
				var camera = GetIPCamera(cameraId);
				return camera != null ? (double)camera.Width / camera.Height : 0;
			}
		}

		/// <summary>
		/// Builds credentials from the stored user name and password, or returns null when the
		/// camera is missing.
		/// </summary>
		public NetworkCredential GetCredentials(int cameraId)
		{
			IPCamera camera;
			lock (SyncLock)
			{
				camera = GetIPCamera(cameraId);
				return camera != null ? new NetworkCredential(camera.UserName, camera.Password) : null;
			}
		}

		/// <summary>
		/// Runs the stored procedure that matches the schedule type and maps each row to its start
		/// and end minute of the week plus that type's rules. A type outside the three cases, or a
		/// procedure that returns no rows, yields an empty list.
		/// </summary>
		public IList<CameraStorageScheduleResult> GetCameraStorageSchedule(CameraStorageScheduleType scheduleType, int cameraId)
		{
			IList<CameraStorageScheduleResult> results;
			lock (SyncLock)
			{
				var database = GetEntities();
				var resultList = new List<CameraStorageScheduleResult>();

				switch(scheduleType)
				{
					case CameraStorageScheduleType.Analytic:
						var analyticsSchedule = database.sp_GetCameraAnalyticsStorageSchedule(cameraId).ToList();
						if(analyticsSchedule.Any())
						{
							resultList.AddRange(analyticsSchedule.Select(result => new CameraStorageScheduleResult(result.StartMinuteOfWeek, result.EndMinuteOfWeek, result.AnalyticRules, scheduleType)));
						}
						break;
					case CameraStorageScheduleType.Continuous:
						var continuousSchedule = database.sp_GetCameraContinuousStorageSchedule(cameraId).ToList();
						if(continuousSchedule.Any())
						{
							resultList.AddRange(continuousSchedule.Select(result => new CameraStorageScheduleResult(result.StartMinuteOfWeek, result.EndMinuteOfWeek, result.ContinuousRules, scheduleType)));
						}
						break;
					case CameraStorageScheduleType.Motion:
						var motionSchedule = database.sp_GetCameraMotionStorageSchedule(cameraId).ToList();
						if(motionSchedule.Any())
						{
							resultList.AddRange(motionSchedule.Select(result => new CameraStorageScheduleResult(result.StartMinuteOfWeek, result.EndMinuteOfWeek, result.MotionRules, scheduleType)));
						}
						break;
				}
				results = resultList;
			}
			return results;
		}

		/// <summary>
		/// Returns the first camera with this id from the shared context, or null. It throws
		/// through GetEntities if the base never authenticated.
		/// </summary>
		private IPCamera GetIPCamera(int cameraId)
		{
			IPCamera camera;
			lock (SyncLock)
			{
				var entities = GetEntities();
				camera = entities.IPCameras.FirstOrDefault(cam => cam.CameraID == cameraId);
			}
			return camera;
		}
		public bool IsMultiStreamSupported()
		{
			return IsMultiStreamSupportedInternal();
		}

		public bool IsDragonflyCamera(int cameraId)
		{
			var camera = GetIPCamera(cameraId);
			// A missing camera counts as not Dragonfly.
			return camera != null && camera.IPType == _dragonflyGrabberId;
		}

		/// <summary>
		/// The mode comes from FromImmersiveCameraConfigInternal, so only a stored mode of mosaic,
		/// in any case, reads as Mosaic here.
		/// </summary>
		public bool IsMultiStreamMosaic(int cameraId)
		{
			if (!IsMultiStreamSupportedInternal())
				return false;

			MultiStreamCamera camera;

			lock (SyncLock)
			{
				camera = GetMultiStreamCamera(cameraId);
				return camera != null && camera.Mode == MultiStreamMode.Mosaic;
			}
		}

		/// <summary>
		/// Any stored mode other than mosaic maps to Immersive, so an unrecognised mode also
		/// returns true here.
		/// </summary>
		public bool IsMultiStreamImmersive(int cameraId)
		{
			if (!IsMultiStreamSupportedInternal())
				return false;

			MultiStreamCamera camera;

			lock (SyncLock)
			{
				camera = GetMultiStreamCamera(cameraId);
				return camera != null && camera.Mode == MultiStreamMode.Immersive;
			}
		}

		public MultiStreamCamera GetMultiStreamCamera(int cameraId)
		{
			if (!IsMultiStreamSupportedInternal())
				return null;

			ImmersiveCameraConfiguration config;

			lock (SyncLock)
			{
				config = GetImmersiveConfigInternal(cameraId);
				return config == null ? null : FromImmersiveCameraConfigInternal(config);
			}
		}

		/// <summary>
		/// Maps every stored configuration, each with its own streams, into a MultiStreamCamera.
		/// </summary>
		public IList<MultiStreamCamera> GetMultiStreamCameras()
		{
			if (!IsMultiStreamSupportedInternal())
				return new List<MultiStreamCamera>();

			IList<ImmersiveCameraConfiguration> configs;

			lock (SyncLock)
			{
				configs = GetImmersiveConfigsInternal();
				return configs.Select(FromImmersiveCameraConfigInternal).ToList();
			}
		}

		/// <summary>
		/// Returns only the streams whose CameraId matches; an unknown id gives an empty list.
		/// </summary>
		public IList<MultiStreamCameraStream> GetMultiStreamCameraStreams(int cameraId)
		{
			if (!IsMultiStreamSupportedInternal())
				return new List<MultiStreamCameraStream>();

			IList<ImmersiveStream> streams;

			lock (SyncLock)
			{
				streams = GetImmersiveStreamsInternal(cameraId);
				return streams.Select(FromImmersiveStreamInternal).ToList();
			}
		}

		public IList<MultiStreamCameraStream> GetMultiStreamCameraStreams()
		{
			if (!IsMultiStreamSupportedInternal())
				return new List<MultiStreamCameraStream>();

			IList<ImmersiveStream> streams;

			lock (SyncLock)
			{
				streams = GetImmersiveStreamsInternal();
				return streams.Select(FromImmersiveStreamInternal).ToList();
			}
		}

		/// <summary>
		/// Writes a trace line on every unsupported check, naming the server address and the
		/// database version.
		/// </summary>
		private bool IsMultiStreamSupportedInternal()
		{
			var supported = IsVersionEqualOrGreaterThan(_multiStreamRequiredVersion);
			Trace.WriteLineIf(!supported,
				String.Concat("Connected DS Server ", ServerAddress, " at Version ", DatabaseVersion,
					" does not support MultiStream Camera Types."));
			return supported;
		}

		private IList<ImmersiveCameraConfiguration> GetImmersiveConfigsInternal()
		{
			IList<ImmersiveCameraConfiguration> configs;

			lock (SyncLock)
			{
				var entities = GetEntities();
				configs = entities.ImmersiveCameraConfigurations.ToList();
			}

			return configs;
		}

		/// <summary>
		/// Loads all configurations into memory and filters there, returning the camera's first
		/// configuration or null.
		/// </summary>
		private ImmersiveCameraConfiguration GetImmersiveConfigInternal(int cameraId)
		{
			ImmersiveCameraConfiguration config;

			lock (SyncLock)
			{
				config = GetImmersiveConfigsInternal().FirstOrDefault(c => c.CameraId == cameraId);
			}

			return config;
		}

		private IList<ImmersiveStream> GetImmersiveStreamsInternal()
		{
			IList<ImmersiveStream> streams;

			lock (SyncLock)
			{
				var entities = GetEntities();
				streams = entities.ImmersiveStreams.ToList();
			}

			return streams;
		}

		/// <summary>
		/// Reads the whole stream table, then keeps the streams for this camera.
		/// </summary>
		private IList<ImmersiveStream> GetImmersiveStreamsInternal(int cameraId)
		{
			IList<ImmersiveStream> streams;

			lock (SyncLock)
			{
				streams = GetImmersiveStreamsInternal().Where(s => s.CameraId == cameraId).ToList();
			}

			return streams;
		}

		/// <summary>
		/// The mode text is lower-cased before comparing, so "Mosaic" and "MOSAIC" both map to
		/// Mosaic, and any other value maps to Immersive. The streams come from the configuration's
		/// own collection rather than a separate query.
		/// </summary>
		private MultiStreamCamera FromImmersiveCameraConfigInternal(ImmersiveCameraConfiguration config)
		{
			return new MultiStreamCamera
			{
				CameraId = config.CameraId,
				Mode = config.Mode.ToLower() == "mosaic" ? MultiStreamMode.Mosaic : MultiStreamMode.Immersive,
				StreamsInUse =
					config.ImmersiveStreams.Select(
						cfg =>
							new MultiStreamCameraStream
							{
								CameraId = cfg.CameraId,
								StreamNumber = cfg.StreamNumber,
								RtspURL = cfg.RtspURL

							}).ToList()
			};
		}

		private MultiStreamCameraStream FromImmersiveStreamInternal(ImmersiveStream stream)
		{
			return new MultiStreamCameraStream
			{
				CameraId = stream.CameraId,
				StreamNumber = stream.StreamNumber,
				RtspURL = stream.RtspURL
			};
		}

		/// <summary>
		/// Counts only the streams whose configuration mode is "immersive", ignoring case, and
		/// multiplies the width by that count. A 1920 by 1080 camera with 3 such streams gives 5760
		/// / 1080, about 5.33. A missing camera or no matching streams gives 0, which also happens
		/// when the mapping treats a differently spelled mode as Immersive.
		/// </summary>
		private double GetMultiStreamAspectRatio(int cameraId)
		{
			lock (SyncLock)
			{
				var camera = GetIPCamera(cameraId);
				if (camera == null)
					return 0;
				var streams = GetImmersiveStreamsInternal(cameraId).Where(s => s.ImmersiveCameraConfiguration.Mode.ToLower() == "immersive").ToArray();
				if (!streams.Any())
					return 0;
				var streamCount = streams.Length;
				return (double)(camera.Width * streamCount) / camera.Height;
			}
		}
	}
}
