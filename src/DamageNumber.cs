/*
 * Shows a floating "-N" damage label. SetDamage writes the text and starts a coroutine that raises
 * the object at moveSpeed units per second, lowers alpha by one per second and then destroys it.
 * Update keeps the label turned away from the main camera each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamageNumber : MonoBehaviour
{
    public Text damageText;       // Text组件
    public float moveSpeed = 0.5f; // 上浮速度
  


    // 设置伤害数字
    public void SetDamage(int number)
    {
        damageText.text = "-" + number.ToString();
       
        StartCoroutine(MoveAndFade());
    }

    // 协程实现上浮和淡出效果
    IEnumerator MoveAndFade()
    {
        // 上浮和淡出效果
        Color textColor;

        do
        {
            // 上浮
            transform.position += Vector3.up * moveSpeed * Time.deltaTime;


            // 淡出
             textColor = damageText.color;
             // Because the alpha drops by deltaTime, a label starting at full alpha fades in about
             // one second at any frame rate.
             textColor.a -= Time.deltaTime;
             damageText.color = textColor;

            yield return null;
        }
        while (textColor.a > 0);
        // 淡出完成，销毁自身
        Destroy(this.gameObject);

    }

    // Update is called once per frame
    void Update()
    {
        // Points the label's forward axis along the line from the camera to the label.
        transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
    }
}
