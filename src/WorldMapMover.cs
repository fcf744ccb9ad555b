/*
 * Slides two map layers, the world art and the world names, so that the chosen world sits at the
 * center. Awake reads the child transforms named after each World value and stores, for each
 * world, the negated offsets that center it. Awake then snaps the map to the profile's current
 * world. SetWorld swaps an unavailable or unowned world for Main, saves the choice in the player
 * profile and starts a new slide from where the layers are now. It then raises WorldSet. Each
 * frame, Update eases both layers from the source pair to the target pair over the set time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TordeRel;
using TordeRel.WorldMapMoverInternal;

public class WorldMapMover : MonoBehaviour
{
	Transform slidingWorld;
	Transform slidingWorldName;
	PositionPair positionPair;
	/// <summary>
	/// Holds centering offsets for each World value; SetWorld indexes it directly, so every world
	/// needs matching children.
	/// </summary>
	Dictionary<PersistentProfile.World, PositionPair> positionPairs = new Dictionary<PersistentProfile.World, PositionPair>();

	//WorldMapビューの平行移動にかかる時間(sec)
	public float time = 0.5f;

	//地図ビューが現在どの位移動しているか
	float movementAmount;	//[0-1]

	PositionPair sourcePositionPair;
	PositionPair targetPositionPair;
	float currentTime;
	/// <summary>
	/// Maps elapsed fraction to movement fraction; with time 0.5 and 0.25s elapsed, the default
	/// curve gives 0.5.
	/// </summary>
	public AnimationCurve relativeDistance = AnimationCurve.EaseInOut (0, 0, 1, 1);

	public PersistentProfile.World world { get; private set; }

	public event System.Action<PersistentProfile.World> WorldSet;

	void Awake ()
	{
		var worldList = System.Enum.GetValues (typeof (PersistentProfile.World)).Cast<PersistentProfile.World> ();
		//WorldMapManagerの中のWorldMovementHook
		this.slidingWorld = TransformHelper.FindChild (transform, "WorldMovementHook", true);
		//WorldMapManagerの中のWorldNameMovementHook
		this.slidingWorldName = TransformHelper.FindChild (transform, "WorldNameMovementHook", true);
		foreach (var @enum in worldList) {
			var key = @enum.ToString ();
			//WorldMovementHook/Worldn(nは各ワールドを表す識別子)
			var worldTransform = this.slidingWorld.Find (key);
			//WorldNameMovementHook/Worldn(nは各ワールドを表す識別子)
			var worldNameTransform = this.slidingWorldName.Find(key);
			//親GameObjectを子GameObjectのlocalPositionの逆に移動させれば、その子GameObjectが中央に来る。
			this.positionPairs [@enum] = new PositionPair ( -worldTransform.localPosition, -worldNameTransform.localPosition);
		}

		this.positionPair = this.positionPairs [PersistentProfile.World.Main];
		this.sourcePositionPair = this.positionPair;
		this.targetPositionPair = this.positionPair;

		this.JumpToCurrentWorldMap ();
	}

	void JumpToCurrentWorldMap ()
	{
		this.SetWorld (SingletonMonoBehaviour<PlayerProfile>.Instance.GetCurrentWorld ());
		// SetWorld resets the movement to 0, so forcing it to 1 here snaps without animating.
		this.ExecuteJumpToCurrentWorldMap ();
	}

	//世界地図を選択した地図の所まで一気に平行移動させる
	void ExecuteJumpToCurrentWorldMap ()
	{
		//movementAmount==1とすることで地図ビューが移動先の位置まで移動する
		this.movementAmount = 1;
		this.UpdatePositionFromMovementAmount ();
	}

	void Update ()
	{
		this.UpdatePosition (Time.deltaTime);
	}

	void UpdatePosition (float deltaTime)
	{
		// Once movement reaches 1 the clock stops, but positions are still rewritten every frame.
		if (this.movementAmount < 1) {
			this.currentTime += deltaTime;
			this.movementAmount = this.relativeDistance.Evaluate (this.currentTime / time);
		}
		this.UpdatePositionFromMovementAmount ();
	}

	void UpdatePositionFromMovementAmount ()
	{
		this.slidingWorld.localPosition = Vector3.Lerp (this.sourcePositionPair.world, this.targetPositionPair.world, this.movementAmount);
		this.slidingWorldName.localPosition = Vector3.Lerp (this.sourcePositionPair.worldName, this.targetPositionPair.worldName, this.movementAmount);
	}



	public void SetWorld (PersistentProfile.World world)
	{
		// A world that is unavailable or not acquired falls back to Main before anything is
		// stored.
		if (world == PersistentProfile.World.Halloween) {
			if (!SingletonMonoBehaviour<Halloweenworld>.Instance.IsWorldAvailable ())
				world = PersistentProfile.World.Main;
		} else if (world == PersistentProfile.World.Easter) {
			if (!SingletonMonoBehaviour<Easterworld>.Instance.IsWorldAvailable ())
				world = PersistentProfile.World.Main;
		} else if (world == PersistentProfile.World.Christmas) {
			if (!SingletonMonoBehaviour<Winterworld>.Instance.IsWorldAvailable ())
				world = PersistentProfile.World.Main;
		} else if (world == PersistentProfile.World.Dlc1) {
			if (!SingletonMonoBehaviour<TordeRel.Dlc1>.Instance.IsAcquired ()) {
				world = PersistentProfile.World.Main;
			}
		}

		this.world = world;
		// Starting from the current positions lets a change mid-slide continue smoothly instead of
		// jumping.
		this.sourcePositionPair = new PositionPair (this.slidingWorld.localPosition, this.slidingWorldName.localPosition);
		this.targetPositionPair = this.positionPairs [world];
		SingletonMonoBehaviour<PlayerProfile>.Instance.SetCurrentWorld (world);

		this.movementAmount = 0f;
		this.currentTime = 0;
		// Listeners receive the world after fallback, not the requested one.
		if (this.WorldSet != null) {
			this.WorldSet (world);
		}
	}

	public PersistentProfile.World GetWorld ()
	{
		// Reads the saved profile value rather than the world property.
		return SingletonMonoBehaviour<PlayerProfile>.Instance.GetCurrentWorld ();
	}
}
