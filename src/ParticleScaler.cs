/*
 * Marks the particle node of an effect whose scale follows its piece; code finds it and tweens its scale.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
}
