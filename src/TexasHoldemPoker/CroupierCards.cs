/*
 * Holds an inspector-assigned croupier head transform and a private offset; it defines no
 * behaviour.
 */
using UnityEngine;
namespace TexasHoldemPoker
{
    public class CroupierCards : MonoBehaviour
    {
        [SerializeField] private Transform mCroupierHead;
        private Vector3 mOffset;
    }
}
