/*
 * Case-insensitive text matching for media search, with StandardMatch as the core rule. A field
 * matches if it equals the query, starts with a query of two or more characters, or has a
 * space-separated word that equals the query or starts with it when both are at least two
 * characters long. RunStandardSearch and MatchTitle add a whole-field prefix test for
 * one-character queries, MatchArtist adds a null guard, and MatchAlbum uses plain equality alone.
 */
using System;
using System.Collections.Generic;

namespace Vectir.ControlLib.Media
{
    public class MediaSearch
    {
        public List<string> RunStandardSearch(List<string> searchSource, string queryInput)
        {
            List<string> resultSet = new List<string>();
            foreach (string item in searchSource)
            {
                if (StandardMatch(item, queryInput))
                {
                    resultSet.Add(item);
                    continue;
                }
                // Single-letter queries skip StandardMatch's prefix tests, so here they match only
                // the start of the whole item: query "t" keeps "The Beatles" but "b" does not.
                if (queryInput.Length == 1)
                {
                    if (item.ToLower().StartsWith(queryInput.ToLower()))
                        resultSet.Add(item);
                }
            }
            return resultSet;   
        }
        
        public bool StandardMatch(string field, string query)
        {
            if (query.ToLower() == field.ToLower())
                return true;

            if (query.Length >= 2)
            {
                if (field.ToLower().StartsWith(query.ToLower()))
                    return true;
            }

            // One-letter words never match here: query "a" against "A Day" fails, since "A" is too
            // short and "Day" neither equals nor is tested as a prefix.
            string[] words = field.Split(' ');
            foreach (string word in words)
            {
                if (word.Length >= 2)
                {
                    if (word.ToLower() == query.ToLower())
                        return true;
                }
                if (word.Length >= 2 && query.Length >= 2)
                {
                    if (word.ToLower().StartsWith(query.ToLower()))
                        return true;
                }
            }

            return false;
        }

        public bool MatchTitle(string title, string query)
        {
            bool matchFound = false;
            
            matchFound = StandardMatch(title, query);
            if (!matchFound)
            {
                if (query.Length == 1)
                {
                    if (title.ToLower().StartsWith(query.ToLower()))
                        matchFound = true;
                }
            }

            return matchFound;
        }

        public bool MatchArtist(string artist, string query)
        {
            if (artist == null) 
                return false;
            return StandardMatch(artist, query);
        }

        public bool MatchAlbum(string album, string query)
        {
            if (album == null)
                return false;
            return album.ToLower() == query.ToLower();
        }
    }
}
