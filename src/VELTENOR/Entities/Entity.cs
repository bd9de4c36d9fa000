namespace VELTENOR.Entities
{
    /// <summary>Handle of an entity; the id is its slot index in the system that holds it.</summary>
    public struct Entity
    {
        public int id;

        public Entity(int id)
        {
            this.id = id;
        }
    }
}
