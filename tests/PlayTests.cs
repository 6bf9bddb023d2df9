using UnityEngine;
using Xunit;

/// <summary>The run's own helpers: the effects pool and the camera's states.</summary>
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
}
