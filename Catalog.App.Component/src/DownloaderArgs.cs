using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.App.Component
{
  /// <summary>
  /// 파일전송 요청 인수 클래스
  /// </summary>
  public abstract class DownloaderArgs : IDisposable
  {
    #region member methods
    /// <summary>
    /// 변수 설정 메서드
    /// </summary>
    /// <typeparam name="T">변수 형식</typeparam>
    /// <param name="instance">변수</param>
    /// <returns>인수 객체</returns>
    public DownloaderArgs SetVariable<T>(T instance)
    {
      // Values set without a name go into the shared default slot.
      return SetVariable<T>(__default, instance);
    }

    /// <summary>
    /// 변수 설정 메서드
    /// </summary>
    /// <typeparam name="T">변수 형식</typeparam>
    /// <param name="name">식별자</param>
    /// <param name="instance">변수</param>
    /// <returns>인수 객체</returns>
    public DownloaderArgs SetVariable<T>(string name, T instance)
    {
      // A null value is never stored, so setting null cannot clear an earlier value.
      if (null == instance) { return this; }
      // A null or empty name falls back to the default slot; other names are trimmed, so " a " and
      // "a" are one slot.
      name = string.IsNullOrEmpty(name) ? __default : name.Trim();

      // Values are put in front, not replaced: after two sets under one name, a typed read
      // returns the latest.
      GetLocalSlot(name).Insert(0, instance);
      return this;
    }

    /// <summary>
    /// 변수 조회 메서드
    /// </summary>
    /// <typeparam name="T">변수 형식</typeparam>
    /// <returns>변수</returns>
    public T GetVariable<T>()
    {
      // Scans every slot and returns the first value of type T, so a value in a named slot can
      // answer an unnamed read; gives default(T) when none match.
      return (from instance in __indexes.Values.SelectMany(o => o) where instance is T select (T)instance).FirstOrDefault();
    }

    /// <summary>
    /// 변수 조회 메서드
    /// </summary>
    /// <typeparam name="T">변수 형식</typeparam>
    /// <param name="name">식별자</param>
    /// <returns>변수</returns>
    public T GetVariable<T>(string name)
    {
      // The name is not trimmed here, unlike in SetVariable. A null name throws, and reading an
      // unknown name creates an empty slot for it.
      var slot = GetLocalSlot(name);
      return (from obj in slot where obj is T select (T)obj).ElementAtOrDefault(0);
    }

    /// <summary>
    /// 로컬 슬롯 조회 메서드
    /// </summary>
    /// <param name="name">식별자</param>
    /// <returns>로컬 슬롯</returns>
    private IList<object> GetLocalSlot(string name)
    {
      // Slots are created on first use, by readers as well as writers.
      if (!__indexes.ContainsKey(name)) { __indexes[name] = new List<object>(); }
      return __indexes[name];
    }

    /// <summary>
    /// Dispose (KEYWORD)
    /// </summary>
    public void Dispose()
    {
      // 변수 목록을 삭제한다.
      __indexes.Clear();
      // After Dispose any Get or Set throws, since the map is gone.
      __indexes = null;
    }
    #endregion

    #region constructor
    /// <summary>
    /// 기본 생성 멤버
    /// </summary>
    public DownloaderArgs()
    {
      
    }
    #endregion

    #region private fields
    /// <summary>
    /// 디폴트 식별자 필드
    /// </summary>
    private static readonly string __default = "__default__";

    /// <summary>
    /// 인덱스 필드
    /// </summary>
    private IDictionary<string, IList<object>> __indexes = new Dictionary<string, IList<object>>();
    #endregion
  }
}
