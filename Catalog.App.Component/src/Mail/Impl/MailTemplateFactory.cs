using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Catalog.App.Core;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl {
  /// <summary>
  /// Default implemented class of IMailTemplateFactory interface.
  /// </summary>
  /// <typeparam name="T">mail template type which be defined with TemplateAttribute.</typeparam>
  public sealed class MailTemplateFactory<T> : IMailTemplateFactory<T>, IDisposable where T : class {
    #region [ Static Field(s) ]
    /// <summary>
    /// Key of the default templates, used when a code has no template types of its own.
    /// </summary>
    private static readonly string ASTERISK = "*";
    #endregion





    #region [ Field(s) ]
    /// <summary>
    /// Fun &lt; Type, Template attribute &gt;
    /// 
    /// Getting the template attribute of type.
    /// 
    /// 이 필드는 Type 형식에 TemplateAttribute 특성 정보를 Retrunt 하는 Func 필드 입니다.
    /// </summary>
    private readonly Func<Type, TemplateAttribute> __callback = type => type.GetCustomAttributes(typeof(TemplateAttribute), true).ElementAt(0) as TemplateAttribute;

    /// <summary>
    /// Fun &lt; Type, bool &gt;
    /// 
    /// Determinating the type with TemplateAttribute.
    /// 
    /// 이 필드는 TemplateAttribute 특성을 가지고 있는 type인지를 판단합니다.
    /// </summary>
    private readonly Func<Type, bool> __callback1 = type => type.GetCustomAttributes(typeof(TemplateAttribute), true).Any();

    /// <summary>
    /// Fun &lt; Type, bool &gt;
    /// 
    /// Determinating the type is Mail Template.
    /// 
    /// 형식이 Mail Template 인지를 판단 합니다.
    /// </summary>
    private readonly Func<Type, bool> __callback2 = type => {
      // Types implementing IMailInitializer<T> qualify directly. Others qualify when their base
      // type's first generic argument is T, as StringTemplate<PackageDeployMail> is for T =
      // PackageDeployMail.
      if (type.GetInterfaces().Contains(typeof(IMailInitializer<T>))) {
        return true;
      }
      try {
        // BaseType is null for interfaces and object; the catch turns that into false.
        return type.BaseType.IsGenericType && type.BaseType.GetGenericArguments().ElementAt(0) == typeof(T);
      } catch {
        return false;
      }
    };

    /// <summary>
    /// 클래스 정리 색인정보
    /// 
    /// 이 필드는 템플릿 객체를 생성하는 방법으로 TemplateAttribute 색인이 되는 객체를 탐색하여 이 사전 형에 캐시로 등록합니다.
    /// 그러므로 이 팩토리 객체의 요구사항으로 템플릿 객체는 TemplateAttribute 특성을 가져야 합니다.
    /// </summary>
    private readonly IDictionary<string, IDictionary<string, IDictionary<TemplateType, Type>>> __indexing = new Dictionary<string, IDictionary<string, IDictionary<TemplateType, Type>>>();

    /// <summary>
    /// 템플릿 코드별 이메일 템플릿 파일 사전
    /// </summary>
    private readonly IDictionary<string, MailTemplateFile> __f = new Dictionary<string, MailTemplateFile>();
    #endregion





    #region [ Constructor(s) ]
    /// <summary>
    /// Initializes a new instance of the MailTemplateFactory class.
    /// 
    /// MailTemplateFactory 의 새 인스턴스를 초기화 합니다.
    /// </summary>
    /// <param name="files">이메일 템플릿 파일 리스트</param>
    private MailTemplateFactory(IEnumerable<MailTemplateFile> files) {
      try {
        // ToDictionary throws on a duplicate Code. The catch then leaves no files and no index, so
        // every later New returns null.
        __f = files.ToDictionary(f => f.Code, f => f);
        AppendRef(GetType().Assembly);
      } catch {
      }
    }
    #endregion





    #region [ Static Method(s) ]
    /// <summary>
    /// Create a new mail template factory.
    /// </summary>
    public static IMailTemplateFactory<T> New(IEnumerable<MailTemplateFile> files) {
      return new MailTemplateFactory<T>(files);
    }

    /// <summary>
    /// Create a new mail template instance.
    /// 
    /// code는 고유해야 하며, 각각의 기본서식은 *로 인덱싱 합니다.
    /// </summary>
    /// <param name="code">특정 이메일 타입을 구별하는 코드(구별하고자 하는 템플릿의 식별자)</param>
    /// <param name="name">특정 설비 공급사의 이름(재정의한 템플릿의 구분자)</param>
    /// <returns>a mail template instance.</returns>
    public MailTemplate<T> New(string code, string name = null) {
      MailTemplateFile f = null;

      // The code must have a template file even when the types come from the "*" defaults; subject
      // and body text always come from this file.
      if (!__f.ContainsKey(code)) {
        return null;
      }
      f = __f[code];

      // A code with no indexed types falls back to "*". If "*" is missing too, there is no
      // template.
      if (!__indexing.ContainsKey(code)) {
        if (!__indexing.ContainsKey(ASTERISK)) {
          return null;
        }
        code = ASTERISK;
      }

      // Without a name, whichever entry the dictionary yields first for the code is used. With a
      // name, that exact entry must exist.
      if (string.IsNullOrEmpty(name) ? __indexing[code].Any() : __indexing[code].ContainsKey(name)) {
        IDictionary<TemplateType, Type> lk = string.IsNullOrEmpty(name) ? __indexing[code].FirstOrDefault().Value : __indexing[code][name];

        if (lk != null) {
          // A template kind missing from the index comes back null. Subject and Body types get the
          // file text as their only constructor argument; Files and Initializer types are built
          // without arguments.
          return MailTemplate<T>.New(NewTemplate<StringTemplate<T>>(TemplateType.Subject, lk, f.Text(TemplateType.Subject)),
            NewTemplate<StringTemplate<T>>(TemplateType.Body, lk, f.Text(TemplateType.Body)),
            NewTemplate<ObjectTemplate<T, IEnumerable<MailAttachment>>>(TemplateType.Files, lk),
            NewTemplate<IMailInitializer<T>>(TemplateType.Initializer, lk)
          );
        }
      }
      return null;
    }
    #endregion





    #region [ Method(s) ]
    /// <summary>
    /// 템플릿 팩토리 색인
    /// 
    /// 템페릿 팩토리 객체 생성 시점(new)에 기본서식 형식(IMailTemplateFactory를 구현한 클래스의 인스턴스)일 경우 자동 호출 됩니다.
    /// 템플릿을 컨트롤 하기 위한 형식(STUB/MOCK)의 경우 수동호출 이어야 합니다.
    /// 
    /// 이 메소드는 uniq한 어셈블리를 참조하여 templateAttribute를 가지고 있는 템플릿 형식을 탐색하여 색인 하는 메소드 입니다.
    /// 
    /// 템플리 팩토리 객체생성 시점에 필요한 정보가 정리됩니다(열성-게으름).
    /// </summary>
    /// <param name="assembly">메일 템플릿 클래스가 정의 되어있는 어셈블리</param>
    public IMailTemplateFactory<T> AppendRef(Assembly assembly) {
      // Qualifying types are grouped by their attribute's Code, each carrying its Name and
      // TemplateType.
      ILookup<string, b<Type, string, TemplateType>> ls = (
        from type
          in assembly.GetTypes()
            .Where(type => __callback1.Invoke(type))
            .Where(type => __callback2.Invoke(type))
        select new b<Type, string, TemplateType>(type, __callback.Invoke(type).Name, __callback.Invoke(type).Type)
      ).ToLookup(i => __callback.Invoke(i.Type).Code, i => new b<Type, string, TemplateType>(i.Type, __callback.Invoke(i.Type).Name, __callback.Invoke(i.Type).Type));

      string code;

      foreach (var pair in ls.ToArray()) {
        code = pair.Key;

        if (!__indexing.ContainsKey(code)) {
          __indexing[code] = new Dictionary<string, IDictionary<TemplateType, Type>>();
        }

        foreach (var name in pair) {
          if (!__indexing[code].ContainsKey(name.Name)) {
            __indexing[code][name.Name] = new Dictionary<TemplateType, Type>();
          }
          // The first type registered for a code, name and kind wins. Later ones, including from
          // later AppendRef calls, are ignored.
          if (!__indexing[code][name.Name].ContainsKey(name.Template)) {
            __indexing[code][name.Name][name.Template] = name.Type;
          }
        }
      }
      return this;
    }
    #endregion



    #region [ Implemented Interface ]
    #region IDisposable
    /// <summary>
    /// Releases all resources used by the Component.
    /// </summary>
    public void Dispose() {
    }
    #endregion
    #endregion





    #region [ Helper(s) ]
    /// <summary>
    /// 문자열 템플릿ta 문자열 템플릿 객체 행렬을 구성 하는 메소드
    /// </summary>
    /// <param name="type">템플릿 형식</param>
    /// <param name="lookup">색인</param>
    /// <param name="args">파라미터</param>
    /// <returns>string template.</returns>
    private TOut NewTemplate<TOut>(TemplateType type, IDictionary<TemplateType, Type> lookup, params object[] args) where TOut : class {
      if (!lookup.ContainsKey(type)) {
        return null;
      }
      // The type needs a public constructor matching args. A type that isn't a TOut yields null
      // rather than an error.
      return Activator.CreateInstance(lookup[type], args) as TOut;
    }
    #endregion
  }

  /// <summary>
  /// One indexed template type: the type, its template name and its template kind.
  /// </summary>
  internal sealed class b<T1, T2, T3> {
    public readonly T1 Type;
    public readonly T2 Name;
    public readonly T3 Template;

    public b(T1 type, T2 name, T3 template) {
      Type = type; Name = name; Template = template;
    }
  }
}
