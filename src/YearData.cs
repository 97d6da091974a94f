/*
 * Holds per-year state for a person: two flags, a start number, an addiction probability table
 * keyed by name, and a record of which actions have already happened. Reset clears isEnterPlastic
 * and both dictionaries and marks the person's father, mother, lover and children as not
 * accompanied. IsFirstDoSomething records an action, while CheckFirstDoSomething only tests for
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class YearData
    {
        public int StartHardNum;
        public bool IsAddication;
        public bool isEnterPlastic;
        public Dictionary<string, int> AddictionProbabilityDictionary;
        public Dictionary<string, bool> IsFirstDoSomethingDictionary;

        public YearData()
        {
            AddictionProbabilityDictionary = new Dictionary<string, int>();
            IsFirstDoSomethingDictionary = new Dictionary<string, bool>();
        }
        /// <summary>
        /// A null person leaves both dictionaries empty and skips Reset, just as the parameterless
        /// constructor does.
        /// </summary>
        public YearData(Person person)
        {
            AddictionProbabilityDictionary = new Dictionary<string, int>();
            IsFirstDoSomethingDictionary = new Dictionary<string, bool>();
            if (person == null)
            {
                return;
            }
            Reset(person);
        }

        public void Reset(Person person)
        {
            isEnterPlastic = false;
            Utility.RandomSequence.Random();
            AddictionProbabilityDictionary.Clear();
            IsFirstDoSomethingDictionary.Clear();
            // Relatives are looked up by ID in PersonCollection, and any relative not found is
            // skipped.
            var father = Singleton<PersonCollection>.Instance.FindPerson(person.Father);
            if (father != null)
            {
                father.WhetherAccompanied = false;
            }
            var mother = Singleton<PersonCollection>.Instance.FindPerson(person.Mother);
            if (mother != null)
            {
                mother.WhetherAccompanied = false;
            }
            var lover = Singleton<PersonCollection>.Instance.FindPerson(person.Lover);
            if (lover != null)
            {
                lover.WhetherAccompanied = false;
            }
            foreach (var p in person.Children)
            {
                var child = Singleton<PersonCollection>.Instance.FindPerson(p);
                if (child != null)
                {
                    child.WhetherAccompanied = false;
                }
            }
        }

        /// <summary>
        /// Tests and records in one call. The first call for a key adds it and returns true, and
        /// later calls return false, so "x" gives true and then false. Only whether the key is
        /// present matters, not the stored bool.
        /// </summary>
        public bool IsFirstDoSomething(String thing)
        {
            if (IsFirstDoSomethingDictionary.ContainsKey(thing))
            {
                return false;
            }
            else
            {
                IsFirstDoSomethingDictionary.Add(thing, true);
                return true;
            }
        }
        /// <summary>
        /// Runs the same test without recording anything, so repeated calls keep returning true
        /// until IsFirstDoSomething adds the key.
        /// </summary>
        public bool CheckFirstDoSomething(String thing)
        {
            if (IsFirstDoSomethingDictionary.ContainsKey(thing))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
