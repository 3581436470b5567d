/*
 * Contract for saving and loading typed data at relative paths.
 */
using UnityEngine;

namespace AltaVex.Utility
{
    public interface IDataService
    {
        public bool SaveData<T>(string relativePath, T data);
        T LoadData<T>(string relativePath);
    }
}
