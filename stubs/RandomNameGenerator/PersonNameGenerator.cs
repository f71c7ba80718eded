// Stand-in for the RandomNameGenerator library: picks random first and last names from short
// built-in lists.
using System;

namespace RandomNameGenerator
{
    /// <summary>
    /// Random person names. One instance may be shared between threads.
    /// </summary>
    public class PersonNameGenerator
    {
        #region Fields

        private static readonly string[] _firstNames =
        {
            "James", "Mary", "John", "Patricia", "Robert", "Jennifer", "Michael", "Linda", "William",
            "Elizabeth", "David", "Barbara", "Richard", "Susan", "Joseph", "Jessica", "Thomas", "Sarah",
            "Charles", "Karen", "Daniel", "Nancy", "Matthew", "Lisa", "Anthony", "Betty", "Mark",
            "Margaret", "Steven", "Sandra", "Paul", "Ashley", "Andrew", "Emily", "Kevin", "Donna",
            "Brian", "Michelle", "George", "Carol"
        };

        private static readonly string[] _lastNames =
        {
            "Smith", "Johnson", "Williams", "Brown", "Jones", "Garcia", "Miller", "Davis", "Rodriguez",
            "Martinez", "Hernandez", "Lopez", "Gonzalez", "Wilson", "Anderson", "Thomas", "Taylor",
            "Moore", "Jackson", "Martin", "Lee", "Perez", "Thompson", "White", "Harris", "Sanchez",
            "Clark", "Ramirez", "Lewis", "Robinson", "Walker", "Young", "Allen", "King", "Wright",
            "Scott", "Torres", "Nguyen", "Hill", "Flores"
        };

        private readonly Random _random = new Random();
        private readonly object _lockObject = new object();

        #endregion

        #region Methods

        /// <summary>
        /// Returns a random first name.
        /// </summary>
        public string GenerateRandomFirstName()
        {
            lock (_lockObject)
            {
                return _firstNames[_random.Next(_firstNames.Length)];
            }
        }

        /// <summary>
        /// Returns a random last name.
        /// </summary>
        public string GenerateRandomLastName()
        {
            lock (_lockObject)
            {
                return _lastNames[_random.Next(_lastNames.Length)];
            }
        }

        #endregion
    }
}
