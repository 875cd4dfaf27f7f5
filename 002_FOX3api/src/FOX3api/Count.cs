/*
 * A plain pair of int counters, fire and potential, both starting at 0. It has no serializer
 * attributes and no logic.
 */
namespace FOX3api
{
    public class Count
    {
        public Count() {}
        
        private int _fire = default(int);
        public int fire
        {
            get { return _fire; }
            set { _fire = value; }
        }
        private int _potential = default(int);
        public int potential
        {
            get { return _potential; }
            set { _potential = value; }
        }

    }
}
