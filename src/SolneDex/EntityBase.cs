namespace SolneDex
{
    /// <summary>A pooled object of the play scene; OnSpawn runs each time the pool hands it out.</summary>
    public class EntityBase : RecyclableGameObject
    {
        public virtual void OnSpawn()
        {
        }
    }
}
