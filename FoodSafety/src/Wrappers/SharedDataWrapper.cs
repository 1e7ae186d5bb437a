/*
 * Reads and writes rows in the shared SQLite database through one connection, opened in the
 * constructor from the path held in the application context. The connection uses WAL journaling
 * with foreign keys and recursive triggers on, and the FSA_SHAREDDATA table is created if missing.
 * Writes use an immediate transaction that retries every 100 ms while the database is busy or
 * locked, and reads use a plain transaction. Success commits, while an exception rolls back and is
 * rethrown. With a blank path the connection stays null, so the data calls do nothing and LoadAll
 * returns null.
 */
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FoodSafety.Wrappers
{
  /// <summary>
  /// Exclusively used for getting data from the shared database.
  /// </summary>
  public class SharedDataWrapper: ISharedDataWrapper
  {
    #region Fields

    private readonly SQLiteConnection _connection = null;

    #endregion

    #region Constructors

    public SharedDataWrapper(IApplicationContextService applicationContextService)
    {
      if (string.IsNullOrWhiteSpace(applicationContextService.SharedDatabasePath))
      {
        return;
      }

      _connection?.Close();
      _connection = new SQLiteConnection(applicationContextService.SharedDatabasePath);

      // Implements the features mentioned in https://www.sqlite.org/wal.html to improve performance
      _connection?.ExecuteScalar<string>("PRAGMA journal_mode=WAL");
      // Foreign key enforcement is a per-connection setting in SQLite, so it is switched on for
      // this connection.
      _connection?.Execute("PRAGMA foreign_keys=ON");
      _connection?.Execute("PRAGMA recursive_triggers=ON");
      _connection?.CreateTable<FSA_SHAREDDATA>();
    }

    #endregion

    #region Methods
    public void Delete(object item)
    {
      StartWriteTransaction();
      try
      {
        _connection?.Delete(item);
        Commit();
      }
      catch (Exception)
      {
        Rollback();
        throw;
      }
    }

    public IList<T> LoadAll<T>() where T : new()
    {
      StartReadTransaction();
      try
      {
        // Yields null rather than an empty list when no connection was opened.
        var result = _connection?.Table<T>()?.ToList();
        Commit();
        return result;
      }
      catch (Exception)
      {
        Rollback();
        throw;
      }
    }

    public void Update(object item)
    {
      StartWriteTransaction();
      try
      {
        _connection?.Update(item);
        Commit();
      }
      catch (Exception)
      {
        Rollback();
        throw;
      }
    }

    public void Insert(object item)
    {
      StartWriteTransaction();
      try
      {
        _connection?.Insert(item);
        Commit();
      }
      catch (Exception)
      {
        Rollback();
        throw;
      }
    }

    /// <summary>
    /// Every call throws, so callers must not use this wrapper to sync.
    /// </summary>
    public Task<bool> Sync(SyncParams syncParams, bool syncNow)
    {
      throw new NotSupportedException();
    }
    
    private void StartReadTransaction()
    {
      _connection?.Execute("BEGIN TRANSACTION");
    }

    private void StartWriteTransaction()
    {
      var status = false;
      while (status is false)
      {
        try
        {
          if (_connection?.IsInTransaction == true)
          {
            continue;
          }
          else
          {
            // IMMEDIATE takes the write lock at the start, so a conflict surfaces here, where it
            // can be retried, rather than partway through the write.
            _connection?.Execute("BEGIN IMMEDIATE TRANSACTION");
            status = true;
          }
        }
        catch (SQLiteException ex)
        {
          // Busy or locked results wait 100 ms and loop. Any other error propagates before the
          // caller's try block, so no rollback runs for it.
          if (ex.Result == SQLite3.Result.Busy || ex.Result == SQLite3.Result.Locked)
          {
            // Wait a bit for a lock to clear
            Task.Delay(TimeSpan.FromMilliseconds(100)).Wait();
          }
          else
          {
            throw;
          }
        }
      }
    }

    private void Commit()
    {
      _connection?.Execute("COMMIT");
    }

    private void Rollback()
    {
      _connection?.Execute("ROLLBACK");
    }
    #endregion
  }
}
