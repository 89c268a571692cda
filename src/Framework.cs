/*
 * Framework component kept across scenes, whose Create call initialises storage only while Ins is
 * still null.
 */
using MS;
using UnityEngine;

public class Framework : SingletonMono<Framework>
{
    public void Create()
    {
        if (Ins == null)
            StorageMgr.Ins.Init();
    }

    protected override void Awake()
    {
        base.Awake();
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        Input.GetKeyDown(KeyCode.F2);
    }
}
