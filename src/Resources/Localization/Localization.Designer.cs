namespace DalleRo.Resources.Localization
{
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Localization
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localization()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalleRo.Resources.Localization.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查找类似 ZTPera_Mac 的本地化字符串。
        /// </summary>
        public static string ProductName
        {
            get
            {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 中文 的本地化字符串。
        /// </summary>
        public static string 中文
        {
            get
            {
                return ResourceManager.GetString("中文", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 中间 的本地化字符串。
        /// </summary>
        public static string 中间
        {
            get
            {
                return ResourceManager.GetString("中间", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 中频颜色 的本地化字符串。
        /// </summary>
        public static string 中频颜色
        {
            get
            {
                return ResourceManager.GetString("中频颜色", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 亮度 的本地化字符串。
        /// </summary>
        public static string 亮度
        {
            get
            {
                return ResourceManager.GetString("亮度", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 低频颜色 的本地化字符串。
        /// </summary>
        public static string 低频颜色
        {
            get
            {
                return ResourceManager.GetString("低频颜色", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 光效 的本地化字符串。
        /// </summary>
        public static string 光效
        {
            get
            {
                return ResourceManager.GetString("光效", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 光效设置 的本地化字符串。
        /// </summary>
        public static string 光效设置
        {
            get
            {
                return ResourceManager.GetString("光效设置", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 关于 的本地化字符串。
        /// </summary>
        public static string 关于
        {
            get
            {
                return ResourceManager.GetString("关于", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 右边 的本地化字符串。
        /// </summary>
        public static string 右边
        {
            get
            {
                return ResourceManager.GetString("右边", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 呼吸灯 的本地化字符串。
        /// </summary>
        public static string 呼吸灯
        {
            get
            {
                return ResourceManager.GetString("呼吸灯", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 固定 的本地化字符串。
        /// </summary>
        public static string 固定
        {
            get
            {
                return ResourceManager.GetString("固定", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 屏幕采样 的本地化字符串。
        /// </summary>
        public static string 屏幕采样
        {
            get
            {
                return ResourceManager.GetString("屏幕采样", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 左边 的本地化字符串。
        /// </summary>
        public static string 左边
        {
            get
            {
                return ResourceManager.GetString("左边", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 当前版本 的本地化字符串。
        /// </summary>
        public static string 当前版本
        {
            get
            {
                return ResourceManager.GetString("当前版本", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 彩色循环 的本地化字符串。
        /// </summary>
        public static string 彩色循环
        {
            get
            {
                return ResourceManager.GetString("彩色循环", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 彩色波纹 的本地化字符串。
        /// </summary>
        public static string 彩色波纹
        {
            get
            {
                return ResourceManager.GetString("彩色波纹", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 方向 的本地化字符串。
        /// </summary>
        public static string 方向
        {
            get
            {
                return ResourceManager.GetString("方向", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 显示窗口 的本地化字符串。
        /// </summary>
        public static string 显示窗口
        {
            get
            {
                return ResourceManager.GetString("显示窗口", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 电脑启动后自启动程序 的本地化字符串。
        /// </summary>
        public static string 电脑启动后自启动程序
        {
            get
            {
                return ResourceManager.GetString("电脑启动后自启动程序", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 登录启动 的本地化字符串。
        /// </summary>
        public static string 登录启动
        {
            get
            {
                return ResourceManager.GetString("登录启动", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 背景颜色 的本地化字符串。
        /// </summary>
        public static string 背景颜色
        {
            get
            {
                return ResourceManager.GetString("背景颜色", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 英文 的本地化字符串。
        /// </summary>
        public static string 英文
        {
            get
            {
                return ResourceManager.GetString("英文", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 设置 的本地化字符串。
        /// </summary>
        public static string 设置
        {
            get
            {
                return ResourceManager.GetString("设置", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 语言 的本地化字符串。
        /// </summary>
        public static string 语言
        {
            get
            {
                return ResourceManager.GetString("语言", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 跑马灯 的本地化字符串。
        /// </summary>
        public static string 跑马灯
        {
            get
            {
                return ResourceManager.GetString("跑马灯", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 追光鼠标垫 的本地化字符串。
        /// </summary>
        public static string 追光鼠标垫
        {
            get
            {
                return ResourceManager.GetString("追光鼠标垫", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 退出 的本地化字符串。
        /// </summary>
        public static string 退出
        {
            get
            {
                return ResourceManager.GetString("退出", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 通用设置 的本地化字符串。
        /// </summary>
        public static string 通用设置
        {
            get
            {
                return ResourceManager.GetString("通用设置", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 速率 的本地化字符串。
        /// </summary>
        public static string 速率
        {
            get
            {
                return ResourceManager.GetString("速率", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 隐藏窗口 的本地化字符串。
        /// </summary>
        public static string 隐藏窗口
        {
            get
            {
                return ResourceManager.GetString("隐藏窗口", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 音频采样 的本地化字符串。
        /// </summary>
        public static string 音频采样
        {
            get
            {
                return ResourceManager.GetString("音频采样", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 音频采样(活跃) 的本地化字符串。
        /// </summary>
        public static string 音频采样_活跃_
        {
            get
            {
                return ResourceManager.GetString("音频采样(活跃)", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 颜色 的本地化字符串。
        /// </summary>
        public static string 颜色
        {
            get
            {
                return ResourceManager.GetString("颜色", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 首页 的本地化字符串。
        /// </summary>
        public static string 首页
        {
            get
            {
                return ResourceManager.GetString("首页", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 高频颜色 的本地化字符串。
        /// </summary>
        public static string 高频颜色
        {
            get
            {
                return ResourceManager.GetString("高频颜色", resourceCulture);
            }
        }
    }
}
