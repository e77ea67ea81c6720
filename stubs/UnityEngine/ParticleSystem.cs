// Stand-in for the engine's ParticleSystem. Particles are drawn by the renderer, which is not
// rebuilt: playing one is printed.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play()
        {
            Console.WriteLine("ParticleSystem.Play(" + name + ")");
        }
    }
}
