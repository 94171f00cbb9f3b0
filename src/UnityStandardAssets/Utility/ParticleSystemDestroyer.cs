using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class ParticleSystemDestroyer : MonoBehaviour
    {
        // allows a list of particles and systems to be deactivated after they have finished playing

        // how long should this object should last
        public float minDuration = 8;
        public float maxDuration = 10;

        private float m_MaxLifetime; //The highest lifetiem of the systems
        private bool m_EarlyStop = false;

        IEnumerator Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < systems.Length; i++)
            {
                m_MaxLifetime = Mathf.Max(systems[i].main.startLifetime.constant, m_MaxLifetime); //Get the system with the highest lifetime
            }


            // Counts down minDuration seconds of scaled frame time, so emission stops after about
            // 8 s at the default.
            float stopTime = minDuration;
            while (true)
            {
                yield return null;

                stopTime -= Time.deltaTime;
                if (stopTime <= 0)
                {
                    break;
                }
            }
            // Emission is switched off rather than stopping the systems, so live particles finish
            // naturally.
            for (int i = 0; i < systems.Length; i++)
            {
				var em = systems[i].emission;
				em.enabled = false;
            }

            // Waiting the longest constant start lifetime lets the last particles fade before
            // deactivation.
            yield return new WaitForSeconds(m_MaxLifetime);

            // Deactivated, not destroyed, so the object can be reused; OnEnable turns emission
            // back on and restarts the timer.
            gameObject.SetActive(false);
        }


        public void Stop()
        {
            m_EarlyStop = true;
        }

		void OnEnable() {
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < systems.Length; i++)
			{
				var em = systems [i].emission;
				em.enabled = true;
				systems [i].Play ();
			}
			StartCoroutine (Start ());
		}
    }
}
