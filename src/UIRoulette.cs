using DG.Tweening;
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base roulette screen; currently adds nothing beyond UIBase.
/// </summary>
public class UIRoulette : UIBase
{
   
    protected override void Awake()
    {
        base.Awake();

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
