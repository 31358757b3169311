/*
 * Hands out integers like cards drawn from a shuffled deck. The deck holds PutTimes copies of each
 * value produced by ScriptTool.Range from 0 to StackMax, and it is refilled when empty. After each
 * refill, leading cards equal to the last one drawn are moved to the end, so a value is not
 * repeated across the reshuffle when another value is available.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomCardStack
{
    private List<int> m_cardStack = new List<int>();

    public RandomCardStack(int max, int times = 3)
    {
        PutTimes = times;
        StackMax = max;
        Shuffle(true);
    }

    private int StackMax { get; set; }
    private int LastValue { get; set; }
    private int PutTimes { get; set; }

    public int MAXVALUE
    {
        get
        {
            return StackMax;
        }
    }

    void Shuffle(bool init)
    {
        m_cardStack.Clear();
        ScriptTool.Times(PutTimes, (int times) =>
        {
            ScriptTool.Range(0, StackMax, (int value) =>
            {
                // Inserting at a random index from 0 to Count inclusive builds the shuffled order
                // as the deck is filled.
                m_cardStack.Insert(Random.Range(0, m_cardStack.Count + 1), value);
            });
        });
        if (!init && StackMax > 0)
        {
            int tries = m_cardStack.Count;
            // tries limits the rotation to one full cycle, so a deck with only one distinct value
            // cannot loop forever.
            while (tries-- > 0 && m_cardStack[0] == LastValue)
            {
                int val = m_cardStack[0];
                m_cardStack.RemoveAt(0);
                m_cardStack.Add(val);
            }
        }
    }

    public int NextValue
    {
        get
        {
            if (m_cardStack.Count == 0)
            {
                Shuffle(false);
            }

            // An empty deck after refilling, such as when StackMax is 0, yields 0 instead of
            // throwing.
            if (m_cardStack.Count == 0)
            {
                return 0;
            }

            int val = m_cardStack[0];
            m_cardStack.RemoveAt(0);
            LastValue = val;
            return val;
        }
    }
}
