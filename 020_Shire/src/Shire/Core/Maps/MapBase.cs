/*
 * Keeps a drawn route and its start and end markers in step with a platform map, which subclasses
 * render through the abstract Native and Update hooks. Route edits change RoutePoints and
 * ManuallyAddedPoints, push the change to the subclass, and keep the start marker on the first
 * point and the end marker on the last. When road snapping applies, the segments between points
 * are filled in with directions fetched through the Google API service. AddRoutePoint,
 * RemoveLastRoutePoint and OutAndBack check the volatile updatingRoute flag and return early while
 * another of them runs. Property setters forward each new value straight to the matching Update
 * hook. Platform callbacks arrive through the Invoker methods, which raise the public events on a
 * thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using Akavache;
using MathNet.Numerics;
using GeoCoordinatePortable;
using fenreVio.Api.Google;
using fenreVio.Formatters;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using fenreVio.Logger;
using fenreVio.Collections;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Shire.Core.Maps
{
	public abstract class MapBase : MvxMainThreadDispatchingObject, IMap, IDisposable
	{
		/// <summary>
		/// Upper bound in meters on a route's total polyline length; CheckMaxDistanceForNewRoute
		/// throws once a proposed route exceeds it.
		/// </summary>
		private const int MaxWorkoutMeters = 201168;
		/// <summary>
		/// Smallest gap in meters between the first and last route points for CloseRouteLoop and
		/// OutAndBack to act; closer ends make them return without change.
		/// </summary>
		public const double MinMarkerMovementMeters = 1.5;

		#region Protected Members

		protected IGoogleApiService api;
		/// <summary>
		/// Volatile because it is read and written on different threads, for example by
		/// CheckMaxDistanceForNewRoute inside OutAndBack's Task.Run.
		/// </summary>
		protected volatile bool updatingRoute = false;

		#endregion

		#region Protected Methods

		/// <summary>
		/// AddMarker calls this, then registers the result in Markers by Id and applies the icon
		/// and anchors afterward.
		/// </summary>
		protected abstract IMarker AddMarkerNative(LatLng point, byte[] iconBytes, bool isVisible);
		/// <summary>
		/// Receives the road-snapped segment that AddRoutePoint has already appended to
		/// RoutePoints.
		/// </summary>
		public abstract void AddManyRoutePoints(List<LatLng> points);
		public abstract void AddNoSnapRoutePoint(LatLng point);
		/// <summary>
		/// Redraws the whole line from the given points; used after bulk edits and removals rather
		/// than appends.
		/// </summary>
		protected abstract void SetRouteNative(IEnumerable<LatLng> route);
		protected abstract void ClearRouteNative();

		protected abstract void UpdateMapDisplayType(MapType mapType);
		protected abstract void UpdateIsEditable(bool isEditable);
		protected abstract void UpdateZoomLevel(float zoomLevel);
		protected abstract void UpdateRouteLineWidth(float routeLineWidth);
		protected abstract void UpdateRouteColor(Color routeColor);
		protected abstract void UpdateMapCenter(LatLng mapCenter);
		public abstract void SetZoomLevelFromRoute();

		#endregion

		#region Public Events

		public event EventHandler<MapClickedEventArgs> OnMapClicked;
		public event EventHandler<MarkerEventArgs> OnMarkerClicked;
		public event EventHandler<MarkerEventArgs> OnMarkerDragged;
		public event EventHandler<MarkerEventArgs> OnMarkerDraggedStart;
		public event EventHandler<MarkerEventArgs> OnMarkerDraggedEnd;
		public event EventHandler<MapIsReadyEventArgs> OnMapIsLoaded;

		#endregion

		#region Public Fields

		/// <summary>
		/// CenterMapFromRoute recomputes this from RoutePoints and moves the map to its center.
		/// </summary>
		public PolylineBounds RouteBounds { get; set; } = new PolylineBounds();
		/// <summary>
		/// Every point of the drawn line, including points filled in from directions; the first and
		/// last anchor the start and end markers.
		/// </summary>
		public ImprovedObservableCollection<LatLng> RoutePoints { get; } = new ImprovedObservableCollection<LatLng>();
		/// <summary>
		/// Markers created through AddMarker, keyed by marker Id; a repeated Id replaces the
		/// earlier entry.
		/// </summary>
		public Dictionary<string, IMarker> Markers { get; set; } = new Dictionary<string, IMarker>();
		/// <summary>
		/// Null until the route has a point; created by CreateOrUpdateStartMarker and set back to
		/// null when the route is emptied.
		/// </summary>
		public IMarker StartPointMarker { get; protected set; }
		public IMarker EndPointMarker { get; protected set; }
		public bool RoadSnapOn { get; set; }
		public float StartIconXAnchor { get; protected set; }
		public float StartIconYAnchor { get; protected set; }
		public float EndIconXAnchor { get; protected set; }
		public float EndIconYAnchor { get; protected set; }
		/// <summary>
		/// Stored by SetStartMarkerIcon so that a start marker created later gets the same icon and
		/// anchors; null means the marker is made with AddMarker's defaults.
		/// </summary>
		public byte[] StartMarkerIconBytes { get; protected set; }
		public byte[] EndMarkerIconBytes { get; protected set; }
		public bool MapMovementAnimates { get; set; } = true;
		public MapPadding MapPadding { get; set; } = new MapPadding();

		#endregion

		#region Protected Fields

		/// <summary>
		/// Only the points that were added one at a time, without the direction paths between them;
		/// RemoveLastRoutePoint uses them as undo positions, and SetRoute empties the list.
		/// </summary>
		protected List<LatLng> ManuallyAddedPoints { get; set; } = new List<LatLng>();

		protected float _zoomLevel = 4.0f;
		protected float _routeLineWidth = 4.0f;
		protected bool _isEditable;
		protected Color _routeColor = HexColorCache.Get("#33ccff");
		protected LatLng _mapCenter;
		private MapType _currentMapType = MapType.Normal;
		/// <summary>
		/// Kept while no marker exists so that RemoveLastRoutePoint, and marker creation with
		/// stored icon bytes, can apply them later.
		/// </summary>
		protected bool _hasStartMarker = true;
		protected bool _hasEndMarker = true;

		#endregion

		#region Public Properties

		public float ZoomLevel
		{
			get { return _zoomLevel; }
			set
			{
				_zoomLevel = value;
				UpdateZoomLevel(_zoomLevel);
			}
		}

		/// <summary>
		/// If set, SetZoomLevelFromRoute leaves the zoom level as it is.
		/// </summary>
		public bool StaticZoomLevel { get; set; }

		public float RouteLineWidth
		{
			get { return _routeLineWidth; }
			set
			{
				_routeLineWidth = value;
				UpdateRouteLineWidth(_routeLineWidth);
			}
		}

		public Color RouteColor
		{
			get { return _routeColor; }
			set
			{
				_routeColor = value;
				UpdateRouteColor(_routeColor);
			}
		}

		public bool MapIsEditable
		{
			get { return _isEditable; }
			set
			{
				_isEditable = value;
				UpdateIsEditable(_isEditable);
			}
		}

		public LatLng MapCenter
		{
			get { return _mapCenter; }
			set
			{
				// An unknown location is ignored, so both the field and the map keep the previous
				// center.
				if (value.IsUnknown) { return; }
				_mapCenter = value;
				UpdateMapCenter(_mapCenter);
			}
		}

		public virtual MapType CurrentMapType
		{
			get { return this._currentMapType; }
			set
			{
				// Only an actual change reaches the subclass.
				if (this._currentMapType != value)
				{
					this._currentMapType = value;
					UpdateMapDisplayType(this._currentMapType);
				}
			}
		}

		public bool StartMarkerIsVisible
		{
			get { return this._hasStartMarker; }
			set
			{
				this._hasStartMarker = value;
				// With no marker yet, only the flag is stored.
				if (this.StartPointMarker != null)
				{
					this.StartPointMarker.IsVisible = this._hasStartMarker;
				}
			}
		}

		public bool EndMarkerIsVisible
		{
			get { return this._hasEndMarker; }
			set
			{
				this._hasEndMarker = value;
				if (this.EndPointMarker != null)
				{
					this.EndPointMarker.IsVisible = this._hasEndMarker;
				}
			}
		}

		#endregion

		/// <summary>
		/// Resolves the Google API service from the MvvmCross container, so that service must be
		/// registered before a map is constructed.
		/// </summary>
		protected MapBase()
			: this(Mvx.Resolve<IGoogleApiService>())
		{
		}

		protected MapBase(IGoogleApiService api)
		{
			this.api = api;
		}

		public virtual void Dispose()
		{
			StartMarkerIconBytes = null;
			EndMarkerIconBytes = null;
			RouteBounds?.DisposeIfDisposable();
			RoutePoints.Clear();
			RoutePoints.DisposeIfDisposable();
			Markers.Clear();
			Markers.DisposeIfDisposable();
			api = null;
			ManuallyAddedPoints.Clear();
			ManuallyAddedPoints.DisposeIfDisposable();
			StartPointMarker.DisposeIfDisposable();
			EndPointMarker.DisposeIfDisposable();
		}

		protected async Task CreateOrUpdateStartMarker(LatLng location)
		{
			// An existing marker is only moved; a new one is created only on the first call after
			// the marker was cleared.
			if (this.StartPointMarker != null)
			{
				this.StartPointMarker.Location = location;
				return;
			}

			if (this.StartMarkerIconBytes != null)
			{
				this.StartPointMarker = await this.AddMarker(location, this.StartMarkerIconBytes, this.StartMarkerIsVisible, this.StartIconXAnchor, this.StartIconYAnchor);
			}
			else
			{
				// The URL overload runs with a null URL, so nothing is downloaded and the marker
				// gets default visibility and anchors.
				this.StartPointMarker = await this.AddMarker(location);
			}
		}

		protected async Task CreateOrUpdateEndMarker(LatLng location)
		{
			if (this.EndPointMarker != null)
			{
				this.EndPointMarker.Location = location;
				return;
			}

			if (this.EndMarkerIconBytes != null)
			{
				this.EndPointMarker = await this.AddMarker(location, this.EndMarkerIconBytes, this.EndMarkerIsVisible, this.EndIconXAnchor, this.EndIconYAnchor);
			}
			else
			{
				this.EndPointMarker = await this.AddMarker(location);
			}
		}

		/// <summary>
		/// Replaces every point flagged SnappedToRoad with the directions path from the point
		/// before it and copies other points as they are. For example, [A, B(snapped), C] becomes
		/// [A, path ending in B, C]. A snapped point whose directions fail is dropped, and an empty
		/// list is returned as it is.
		/// </summary>
		protected async Task<List<LatLng>> AddInSnappedToRoadSegments(List<LatLng> route)
		{
			if (route.Count < 1)
			{
				return route;
			}

			var resultList = new List<LatLng>();

			var currentPoint = route[0];

			foreach (var point in route)
			{
				if (point.SnappedToRoad)
				{
					var directionRoute = await this.GetRouteFromTwoPoints(currentPoint, point);

					resultList.AddRange(directionRoute);
				}
				else
				{
					resultList.Add(point);
				}

				// Advances for unsnapped points too, so each segment starts at the point
				// immediately before it.
				currentPoint = point;
			}
			return resultList;
		}

		/// <summary>
		/// Returns an empty list when the request throws or no path is parsed.
		/// </summary>
		protected async Task<List<LatLng>> GetRouteFromTwoPoints(LatLng start, LatLng end)
		{
			var directionRoute = new List<LatLng>();
			try
			{
				var directions = await Directions.Get(this.api, start.ToString(), end.ToString());
				directionRoute.AddRange(Directions.GetRouteFromDirections(directions));

				// A path of two or more points is forced to end on end itself. For example, [p, q,
				// end-equal] becomes [p, q, end] and [p, q, r] becomes [p, q, r, end]; shorter
				// results are returned as parsed.
				if (directionRoute.Count >= 2)
				{
					if (directionRoute.Last().Equals(end))
					{
						directionRoute.Remove(directionRoute.Last());
					}
					directionRoute.Add(end);
				}
			}
			catch (Exception e)
			{
				Log.Trace("DrawMap", "Exception thrown getting directions", e.GetBaseException());
			}
			return directionRoute;
		}

		public void CenterMapFromRoute()
		{
			// Bounds are recomputed from the current points on each call; only the center moves
			// and the zoom is untouched.
			RouteBounds.UpdateBounds(RoutePoints);
			UpdateMapCenter(RouteBounds.CenterPoint);
		}

		public bool IsStartMarker(double latitude, double longitude)
		{
			var startloc = this.StartPointMarker.Location;
			// Each coordinate must agree within 1e-6 degrees; StartPointMarker must be set before
			// this is called.
			return startloc.Lat.AlmostEqual(latitude, 1e-6)
				&& startloc.Lng.AlmostEqual(longitude, 1e-6);
		}

		public async Task<IMarker> AddMarker(LatLng location, string iconUrl = null, bool isVisible = true, float xAnchor = 0.5f, float yAnchor = 1.0f)
		{
			byte[] iconData = null;
			if (!string.IsNullOrEmpty(iconUrl))
			{
				// An empty or null URL leaves iconData null for the byte overload.
				iconData = await api.Cache.DownloadImageFromUrl(iconUrl);
			}

			return await AddMarker(location, iconData, isVisible, xAnchor, yAnchor);
		}


		public async Task<IMarker> AddMarker(LatLng location, byte[] iconBytes, bool isVisible = true, float xAnchor = 0.5f, float yAnchor = 1.0f)
		{
			var locCopy = location.Copy();

			var marker = this.AddMarkerNative(locCopy, iconBytes, isVisible);

			// A null marker, or one without an Id, is returned unregistered and SetIcon is not
			// called on it.
			if (marker?.Id != null)
			{
				if (this.Markers.ContainsKey(marker.Id))
				{
					this.Markers[marker.Id] = marker;
				}
				else
				{
					this.Markers.Add(marker.Id, marker);
				}

				await marker.SetIcon(iconBytes, xAnchor, yAnchor);
			}

			return marker;
		}

		public void RemoveMarker(IMarker marker)
		{
			if (marker != null && marker.Id != null)
			{
				if (this.Markers.ContainsKey(marker.Id))
				{
					this.Markers.Remove(marker.Id);
				}
			}

			// Native removal happens even when the marker had no Id or was not in Markers.
			if (marker != null)
			{
				marker.RemoveMarkerNative();
			}
		}

		public async Task SetStartMarkerIcon(string iconUrl, float xAnchor = 0.5f, float yAnchor = 1.0f)
		{
			var iconData = await this.api.Cache.DownloadImageFromUrl(iconUrl);
			await this.SetStartMarkerIcon(iconData, xAnchor, yAnchor);
		}

		public async Task SetStartMarkerIcon(byte[] iconBytes, float xAnchor = 0.5f, float yAnchor = 1.0f)
		{
			// Stored before the marker is touched, so a marker that CreateOrUpdateStartMarker
			// creates later uses these values too.
			this.StartMarkerIconBytes = iconBytes;
			this.StartIconXAnchor = xAnchor;
			this.StartIconYAnchor = yAnchor;
			if (this.StartPointMarker != null)
			{
				await this.StartPointMarker.SetIcon(this.StartMarkerIconBytes, xAnchor, yAnchor);
			}
		}

		public async Task SetEndMarkerIcon(string iconUrl, float xAnchor = 0.5f, float yAnchor = 1.0f)
		{
			var iconData = await this.api.Cache.DownloadImageFromUrl(iconUrl);
			await this.SetEndMarkerIcon(iconData, xAnchor, yAnchor);
		}

		public async Task SetEndMarkerIcon(byte[] iconBytes, float xAnchor = 0.5f, float yAnchor = 1.0f)
		{
			this.EndMarkerIconBytes = iconBytes;
			this.EndIconXAnchor = xAnchor;
			this.EndIconYAnchor = yAnchor;
			if (this.EndPointMarker != null)
			{
				await this.EndPointMarker.SetIcon(iconBytes, xAnchor, yAnchor);
			}
		}

		private void CheckMaxDistanceForNewRoute(IList<LatLng> route)
		{
			// The flag is cleared here too, so it is never left set when the limit is exceeded.
			if (Polyline.PolylineMeters(route) > MaxWorkoutMeters)
			{
				this.updatingRoute = false;
				throw new MaxWorkoutDistanceExceededException();
			}
		}

		/// <summary>
		/// Returns true when the point is added, and also when the call is skipped because another
		/// edit is running. Returns false when the directions come back empty or another error is
		/// logged. Only MaxWorkoutDistanceExceededException reaches the caller.
		/// </summary>
		public async Task<bool> AddRoutePoint(LatLng point)
		{
			if (updatingRoute) { return true; }
			updatingRoute = true;

			try
			{
				// The point's own flag is overwritten by RoadSnapOn.
				point.SnappedToRoad = RoadSnapOn;

				// The first point is added like a plain point even with snapping on, since there
				// is no earlier point to route from.
				if (point.SnappedToRoad && RoutePoints.Count > 0)
				{
					var directionRoute = await GetRouteFromTwoPoints(RoutePoints.LastOrDefault(), point);
					if (directionRoute.Count == 0) { return false; }

					// The limit is checked on the proposed route before RoutePoints changes, so a
					// rejected point leaves the route intact.
					CheckMaxDistanceForNewRoute(RoutePoints.Concat(directionRoute).ToList());
					RoutePoints.AddRange(directionRoute);
					// Only the added point is recorded; it is also the last element of
					// directionRoute, which lets RemoveLastRoutePoint find it later.
					this.ManuallyAddedPoints.Add(point);

					this.AddManyRoutePoints(directionRoute);
				}
				else
				{
					CheckMaxDistanceForNewRoute(RoutePoints.Concat(new[] { point }).ToList());
					RoutePoints.Add(point);
					this.ManuallyAddedPoints.Add(point);

					this.AddNoSnapRoutePoint(point);
				}

				// The start and end markers are updated concurrently; the end marker appears only
				// once there are at least two points.
				var updateMarkersTasks = new List<Task>();
				if (RoutePoints.Count > 0)
				{
					var createStartTask = CreateOrUpdateStartMarker(RoutePoints.First());
					updateMarkersTasks.Add(createStartTask);
				}

				if (RoutePoints.Count > 1)
				{
					var createEndTask = CreateOrUpdateEndMarker(RoutePoints.Last());
					updateMarkersTasks.Add(createEndTask);
				}
				await Task.WhenAll(updateMarkersTasks);
			}
			catch (MaxWorkoutDistanceExceededException)
			{
				throw;
			}
			catch (Exception e)
			{
				Log.Trace("DrawMap", "Exception adding route point", e.GetBaseException());
				return false;
			}
			finally
			{
				// Runs on every exit, including the false returns and the rethrow.
				updatingRoute = false;
			}

			return true;
		}

		/// <summary>
		/// Clears ManuallyAddedPoints, so afterward RemoveLastRoutePoint returns without change
		/// until new points are added.
		/// </summary>
		public async Task SetRoute(List<LatLng> route)
		{
			// Snapped segments are resolved before the old points are cleared.
			var newRoute = await AddInSnappedToRoadSegments(route);

			RoutePoints.Clear();
			RoutePoints.AddRange(newRoute);

			ManuallyAddedPoints.Clear();

			if (RoutePoints.Count > 0)
			{
				await CreateOrUpdateStartMarker(RoutePoints.First());
			}

			if (RoutePoints.Count > 1)
			{
				await CreateOrUpdateEndMarker(RoutePoints.Last());
			}

			SetRouteNative(RoutePoints);
		}

		public virtual void RemoveLastRoutePoint()
		{
			if (updatingRoute){ return; }
			updatingRoute = true;

			if (ManuallyAddedPoints.Count < 1)
			{
				updatingRoute = false;
				return;
			}

			var pointsToRemove = ManuallyAddedPoints.Last();

			ManuallyAddedPoints.RemoveAt(ManuallyAddedPoints.Count - 1);

			// With fewer than two recorded points left, the route becomes just those points. For
			// example, recorded [A, B] with route [A, path, B] leaves [A] once B is removed.
			if (ManuallyAddedPoints.Count < 2)
			{
				RoutePoints.Clear();
				RoutePoints.AddRange(ManuallyAddedPoints);
			}
			else
			{
				var routeListCopy = RoutePoints.ToList();
				// For example, recorded [A, B, C] with route [A, x, B, y, C]: removing C finds B
				// at index 2 and keeps [A, x, B]. If the point is not found, the route stays
				// unchanged.
				var index = routeListCopy.LastIndexOf(ManuallyAddedPoints.Last());
				if (index > -1)
				{
					routeListCopy.RemoveRange(index + 1, routeListCopy.Count - index - 1);
					RoutePoints.ReplaceItems(routeListCopy);
				}
			}

			// The markers follow the new point count: none, the start marker only, or the start
			// marker plus the end marker on the last point.
			if (RoutePoints.Count < 1)
			{
				if (this.StartPointMarker != null)
				{
					this.StartPointMarker.RemoveMarkerNative();
					this.StartPointMarker = null;
				}

				if (this.EndPointMarker != null)
				{
					this.EndPointMarker.RemoveMarkerNative();
					this.EndPointMarker = null;
				}
			}
			else if (RoutePoints.Count == 1)
			{
				if (this.StartPointMarker != null)
				{
					this.StartPointMarker.IsVisible = StartMarkerIsVisible;
				}

				if (this.EndPointMarker != null)
				{
					this.EndPointMarker.RemoveMarkerNative();
					this.EndPointMarker = null;
				}
			}
			else //RoutePoints.Count > 1
			{
				if (this.StartPointMarker != null)
				{
					this.StartPointMarker.IsVisible = this.StartMarkerIsVisible;
				}

				if (this.EndPointMarker != null)
				{
					this.EndPointMarker.IsVisible = this.EndMarkerIsVisible;
					// The end marker moves to the new last point; a missing end marker is not
					// recreated here.
					this.EndPointMarker.Location = RoutePoints.Last();
				}
			}

			// A full redraw is done because points were removed.
			SetRouteNative(RoutePoints);
			updatingRoute = false;
		}

		public virtual async Task CloseRouteLoop()
		{
			if (RoutePoints.Count < 2) { return; }
			if (!RoutePoints.First().IsAtLeastXMetersAway(RoutePoints.Last(), MinMarkerMovementMeters)) { return; }

			var startPointToEvaluate = RoutePoints.First().Copy();
			startPointToEvaluate.SnappedToRoad = RoadSnapOn;
			// Goes through AddRoutePoint, so snapping, the distance limit and the marker updates
			// apply as for any added point.
			await AddRoutePoint(startPointToEvaluate);
		}

		/// <summary>
		/// Does not check updatingRoute; it empties the route and removes both markers.
		/// </summary>
		public virtual void ClearRoute()
		{
			this.ManuallyAddedPoints.Clear();
			this.RoutePoints.RemoveRange(0, this.RoutePoints.Count);
			this.ClearRouteNative();
			this.StartPointMarker?.RemoveMarkerNative();
			this.EndPointMarker?.RemoveMarkerNative();
			this.StartPointMarker = null;
			this.EndPointMarker = null;
		}

		public virtual async Task OutAndBack()
		{
			if (RoutePoints.Count < 2) { return; }
			if (!RoutePoints.First().IsAtLeastXMetersAway(RoutePoints.Last(), MinMarkerMovementMeters)) { return; }

			if (updatingRoute) { return; }
			updatingRoute = true;

			try
			{
			// The work runs on a pool thread; the finally block clears updatingRoute even when the
			// distance check throws, and that exception propagates to the caller awaiting this
			// task.
			await Task.Run(() =>
			{
				//Get Reverse Route, skip the first point
				var reverseRoute = RoutePoints
					.Reverse()
					.Select(x => x.Copy())
					.Skip(1)
					.ToList();

				// For example, route [A, B, C] gives reverseRoute [B, A] once C's copy is skipped,
				// so the result is [A, B, C, B, A].
				CheckMaxDistanceForNewRoute(RoutePoints.Concat(reverseRoute).ToList());

				//Get the last point (The starting end point), and add it to the Route
				var newEndPoint = reverseRoute.Last();
				newEndPoint.SnappedToRoad = RoadSnapOn;
				RoutePoints.AddRange(reverseRoute);
				// Only the returning start copy is recorded, so RemoveLastRoutePoint trims the
				// whole return leg in one step.
				this.ManuallyAddedPoints.Add(newEndPoint);
				this.SetRouteNative(this.RoutePoints);
				this.EndPointMarker.Location = newEndPoint;
			});
			}
			finally
			{
				updatingRoute = false;
			}
		}

		public void OnMapClickedInvoker(MapClickedEventArgs args)
		{
			// Clicks reach subscribers only while the map is editable and the point is set.
			if (!MapIsEditable || args.Point == null) { return; }

			// Handlers run on a pool thread, so the caller does not wait for them.
			Task.Run(() => { OnMapClicked?.Invoke(this, args); });
		}

		public void OnMarkerClickedInvoker(MarkerEventArgs args)
		{
			Task.Run(() => { OnMarkerClicked?.Invoke(this, args); });
		}

		public void OnMarkerDraggedInvoker(MarkerEventArgs args)
		{
			Task.Run(() => { OnMarkerDragged?.Invoke(this, args); });
		}

		public void OnMarkerDraggedStartInvoker(MarkerEventArgs args)
		{
			Task.Run(() => { OnMarkerDraggedStart?.Invoke(this, args); });
		}

		public void OnMarkerDraggedEndInvoker(MarkerEventArgs args)
		{
			Task.Run(() => { OnMarkerDraggedEnd?.Invoke(this, args); });
		}

		public bool IsReady { get; private set; }

		public virtual void Initialized()
		{
			// IsReady is set before OnMapIsLoaded is raised on a pool thread.
			IsReady = true;
			Task.Run(() => { OnMapIsLoaded?.Invoke(this, new MapIsReadyEventArgs(null)); });
		}
	}
}
