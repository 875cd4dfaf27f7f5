/*
 * Describes one league by id and name, together with how many divisions it has. All three are
 * plain properties starting at 0 or null.
 */
namespace FOX3api
{
    public class LeagueDivision
    {
        public LeagueDivision() {}
        
        private int _id = default(int);
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private int _numberOfDivisions = default(int);
        public int numberOfDivisions
        {
            get { return _numberOfDivisions; }
            set { _numberOfDivisions = value; }
        }

    }
}
