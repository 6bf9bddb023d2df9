using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The run's own helpers: the magnet, the pool, the camera's states and obstacles.</summary>
public class PlayTests
{
	static GameObject Player()
	{
		PlayerLoop.Reset();
		new KGameSource();
		KPlayer.Instance = Object.Instantiate(Resources.Load<KPlayer>("Prefabs/Players/Player_01"));
		Program.Frames(1);
		return KPlayer.Instance.gameObject;
	}

	[Fact]
	public void TheMagnetPullsAnItemFromTheSideLaneForItsDurationOnly()
	{
		GameObject player = Player();
		KFuncMagnet magnet = new GameObject("magnet").AddComponent<KFuncMagnet>();
		KItemCollectable near = new GameObject("near").AddComponent<KItemCollectable>();
		near.onCollectBehaviour = KItem.handleBehaviour.Disable;
		near.transform.position = player.transform.position + new Vector3(3.9f, 0, 8);
		Program.Frames(3);
		Assert.True(near.gameObject.activeSelf);
		magnet.attractDuration = 1;
		magnet.attractRadius = 30;
		Program.Frames(15);
		Assert.False(near.gameObject.activeSelf);
		Program.Frames(50);
		Assert.Equal(0, magnet.attractRadius);
	}

	[Fact]
	public void ThePoolReusesADespawnedEffect()
	{
		PlayerLoop.Reset();
		KFx prefab = new GameObject("fx").AddComponent<KFx>();
		prefab.lifeTime = 0.1f;
		KFx first = KSpawnPool.Spawn(prefab, Vector3.zero, Quaternion.identity);
		Program.Frames(10);
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(first, KSpawnPool.Spawn(prefab, Vector3.one, Quaternion.identity));
		Assert.True(first.gameObject.activeSelf);
	}

	[Fact]
	public void TheCameraGoesBackFromATemporaryStateOnlyWhileInIt()
	{
		GameObject player = Player();
		Object.Instantiate(KGameSource.Instance.GetSystemModuleByName("GameCamera"));
		KGameCamera camera = KGameCamera.Instance;
		Program.Frames(1);
		camera.ChangeState("P_Normal", true);
		Program.Frames(1);
		Assert.Equal(player.transform.position + player.transform.rotation * new Vector3(0, 6, -10), camera.transform.position);
		camera.ChangeState("P_SpeedUp");
		camera.ChangeLastState("P_Normal", "Bigger");
		Assert.Equal("P_SpeedUp", camera.curCameraConfig.stateName);
		camera.ChangeLastState("P_Normal", "SpeedUp");
		Assert.Equal("P_Normal", camera.curCameraConfig.stateName);
	}

	[Fact]
	public void AnObstacleHitsOnceAndFliesAway()
	{
		GameObject player = Player();
		var hits = new List<KItemObstacle>();
		System.Action<KItemObstacle> add = hits.Add;
		KItemObstacle.HitEvent += add;
		KItemObstacle obstacle = new GameObject("obstacle").AddComponent<KItemObstacle>();
		obstacle.transform.position = KPlayer.Instance.PlayerPosition;
		Program.Frames(5);
		obstacle.Flyaway(10);
		Program.Frames(60);
		KItemObstacle.HitEvent -= add;
		Assert.Single(hits);
		Assert.False(obstacle.gameObject.activeSelf);
	}
}
