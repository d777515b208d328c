/*
 * Defines an XML data model for a local database document and a few shared authentication helpers.
 * XmlSerializer maps the root element to ellocal_db, which holds domains; each domain holds
 * computers and users, and each user holds crypto, bio and recall settings. Every attribute is
 * kept as a raw string, so flags, dates and numbers are read and checked by whoever uses these
 * objects. The second namespace adds event-log error reporting and two enums for result codes and
 * policy authentication modes.
 */
namespace Wave.Authentication.Common.Data {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Deserializing requires the root element to be named el-local_db with no namespace, or
    /// XmlSerializer throws InvalidOperationException; IsNullable=false means a null root is never
    /// written as an xsi:nil element.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("el-local_db", Namespace="", IsNullable=false)]
    public class ellocal_db {
        
        /// <summary>
        /// XmlElement on an array puts each domain as a repeated domain element directly under the
        /// root, with no wrapping element around them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("domain")]
        public domainType[] domain;
        
        /// <summary>
        /// Read and written as plain text; nothing here checks or compares the version value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version;
    }
    
    public class domainType {
        
        /// <summary>
        /// XmlArrayItem gives a wrapping computers element with one computer child per entry;
        /// IsNullable=false keeps null entries from being written as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("computer", IsNullable=false)]
        public computerType[] computers;
        
        /// <summary>
        /// Same layout as computers: a users wrapper element holding one user child per entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("user", IsNullable=false)]
        public userType[] users;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
    }
    
    public class computerType {
        
        /// <summary>
        /// With no attribute on it, login is written as a child element named login inside each
        /// computer element.
        /// </summary>
        public loginType login;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id;
        
        /// <summary>
        /// Kept as unparsed text, so any date format or comparison is up to the caller.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string expires;
    }
    
    public class loginType {
        
        /// <summary>
        /// A string rather than a bool, so callers compare text and an absent attribute leaves
        /// null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string enable;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string token;
    }
    
    public class fieldType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value;
    }
    
    public class idType {
        
        /// <summary>
        /// The @ prefix makes the identifier literally field; each entry is a repeated field
        /// element inside id, with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("field")]
        public fieldType[] @field;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string submit;
    }
    
    public class formType {
        
        /// <summary>
        /// Repeated id elements sit directly inside form, each holding its own field list and name
        /// and submit attributes.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("id")]
        public idType[] id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string uri;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string enable;
    }
    
    public class recallType {
        
        /// <summary>
        /// Each form is a repeated form element under recall; the enable attribute on recall is
        /// separate from the one on each form.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("form")]
        public formType[] form;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string enable;
    }
    
    public class templateType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value;
    }
    
    public class enrollType {
        
        /// <summary>
        /// Templates appear as repeated template elements inside enroll, each carrying an id and
        /// value attribute pair.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("template")]
        public templateType[] template;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type;
    }
    
    public class removeType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string action;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string script;
    }
    
    public class arriveType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string action;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string script;
    }
    
    public class bioType {
        
        /// <summary>
        /// arrive, remove and enroll are each a single optional child element of bio; an absent
        /// element leaves the field null.
        /// </summary>
        public arriveType arrive;
        
        /// <summary>
        /// The @ prefix keeps the name remove as the field name, so the element is still written as
        /// remove.
        /// </summary>
        public removeType @remove;
        
        public enrollType enroll;
    }
    
    public class cryptoType {
        
        /// <summary>
        /// All crypto settings, including strength and the EXE variants, are strings; no numeric
        /// range is enforced here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string algorithm;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string strength;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string token;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string wipe;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string passComplex;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string algorithmEXE;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string strengthEXE;
    }
    
    public class userType {
        
        /// <summary>
        /// crypto, bio and recall become child elements of user, while name, id, password and
        /// expires are attributes on it.
        /// </summary>
        public cryptoType crypto;
        
        public bioType bio;
        
        public recallType recall;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string password;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string expires;
    }
}
namespace Wave.Authentication.Common {
    using System;

    
    /// <summary>
    /// 事件日志
    /// </summary>
    public class Event {
        /// <summary>
        /// 构造方法
        /// </summary>
        public Event() {
        }
        
        /// <summary>
        /// 产生错误日志
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>产生结果</returns>
        public static bool LogError(string errorMsg) {
            try {
                // Writes under the fixed source name Wave.Authentication at Error level;
                // WriteEntry registers that source when it does not yet exist, which needs
                // sufficient rights.
                System.Diagnostics.EventLog.WriteEntry("Wave.Authentication", errorMsg, System.Diagnostics.EventLogEntryType.Error);
                return true;
            }
            catch {
                // Any exception from the write, such as a failed source registration, is swallowed
                // so logging never breaks the caller; false is the only sign of failure.
                return false;
            }
        }
        
        /// <summary>
        /// 产生错误日志
        /// </summary>
        /// <param name="ex">异常类</param>
        /// <returns>产生结果</returns>
        public static bool LogError(Exception ex) {
            // Joins the message and stack trace with CRLF, e.g. "Access denied" and a null
            // StackTrace (exception never thrown) give "Access denied\r\n"; a null ex throws here
            // because it is dereferenced before the guarded overload runs.
            return Event.LogError((ex.Message + ("\r\n" + ex.StackTrace)));
        }
    }
    
    /// <summary>
    /// 错误代码
    /// </summary>
    public enum ErrorCode {
        
        /// <summary>
        /// 广义错误代码
        /// </summary>
        ErrorBase = -10000,
        
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        
        /// <summary>
        /// 未知错误
        /// </summary>
        Unknown = -10001,
        
        /// <summary>
        /// 非法调用
        /// </summary>
        GeneralException = -10002,
        
        /// <summary>
        /// 用户取消
        /// </summary>
        Canceled = -10003,
        
        /// <summary>
        /// 失败
        /// </summary>
        Failed = -10004,
        
        /// <summary>
        /// 已经存在
        /// </summary>
        ERROR_ALREADY_EXISTS = -10005,
        
        /// <summary>
        /// 用户未录
        /// </summary>
        ERROR_AM_USERNOTENROLLED = -10006,
        
        /// <summary>
        /// 认证管理器未安装
        /// </summary>
        ERROR_AM_NOTINSTALLED = -10007,
        
        /// <summary>
        /// 找不到策略
        /// </summary>
        ERROR_AM_POLICYNOTFOUND = -10008,
        
        /// <summary>
        /// 找不到密码
        /// </summary>
        ERROR_CRED_NOT_FOUND = -10009,
        
        /// <summary>
        /// 认证失败
        /// </summary>
        ERROR_AUTHORIZATION_FAILED = -10010,
        
        /// <summary>
        /// 注册表访问失败
        /// </summary>
        ERROR_REGISTRY_ACCESS_FAILED = -10011,
        
        /// <summary>
        /// GINA被禁用
        /// </summary>
        ERROR_GINA_DISABLED = -10012,
        
        /// <summary>
        /// 访问策略被拒绝
        /// </summary>
        ERROR_POLICY_ACCESS_DENIED = -10013,
        
        /// <summary>
        /// 初始化失败
        /// </summary>
        ERROR_INITIALIZATION_FAILED = -10014,
        
        /// <summary>
        /// TPM状态不合法
        /// </summary>
        ERROR_TPM_STATE_INVALID = -10015,
        
        /// <summary>
        /// 错误的密钥
        /// </summary>
        ERROR_VAULT_KEY_INVALID = -10016,
        
        /// <summary>
        /// 密码为空
        /// </summary>
        ERROR_NULL_PASSWORD = -10017,
        
        /// <summary>
        /// 指纹为空
        /// </summary>
        ERROR_NULL_BIO = -10018,
        
        /// <summary>
        /// 访问密码被拒绝
        /// </summary>
        ERROR_NULL_PSWD_ACCESS_DENIED = -10019,
    }
    
    /// <summary>
    /// 认证类别
    /// </summary>
    public enum PolicyAuthType {
        
        /// <summary>
        /// 密码
        /// </summary>
        PwdOnly = 0,
        
        /// <summary>
        /// 密码认证或者指纹认证
        /// </summary>
        PwdOrBio = 1,
        
        /// <summary>
        /// 密码认证和指纹认证
        /// </summary>
        PwdAndBio = 2,
    }
}
