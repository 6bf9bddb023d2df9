/*
 * Moves a scenery object forward once the player comes near, and plays its child animation on each
 * enable. FixedUpdate waits until KPlayer.Instance is within startDistence, then takes the current
 * position as targetPos, spawns shoutSoundFx if set, and from then on advances targetPos by
 * moveSpeed along transform.forward every physics step. Update copies targetPos onto the transform
 * each frame.
 */
using UnityEngine;

//场景物体的运动和动画控制器
public class KSceneryControler : MonoBehaviour
{
    public string animationName;
    public float startDistence = 6f;
    public float moveSpeed = 0.1f;

    private Animation _animation;

    private bool isMoveAble;
    private bool isMoveStart;

    public KFx shoutSoundFx;

    private void Awake()
    {
        // moveSpeed is read only here, so changing it to or from zero after Awake does not change
        // whether the object moves.
        isMoveAble = moveSpeed == 0 ? false : true;
        targetPos = new Vector3();
        _animation = this.GetComponentInChildren<Animation>();
    }
    private void OnEnable()
    {
        // Cleared on every enable, so a re-enabled object waits for the player again before
        // moving.
        isMoveStart = false;
        if (_animation)
        {
            _animation.Play(animationName);
        }
    }
    private Vector3 targetPos;
    void FixedUpdate()
    {
        if (isMoveAble)
        {
            if (isMoveStart)
            {
                targetPos += transform.forward * moveSpeed;
            }
            else {
                if (KPlayer.Instance)
                {
                    if ((KPlayer.Instance._transform.position - transform.position).magnitude <= startDistence)
                    {
                        targetPos = transform.position;
                        isMoveStart = true;
                        if(shoutSoundFx){
                            KSpawnPool.Spawn(shoutSoundFx, transform.position,transform.rotation);
                        }
                    }
                }
            }
        }
    }

    private void Update()
    {
        if (isMoveStart)
        {
            transform.position = targetPos;
        }
    } 
}
