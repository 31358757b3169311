using UnityEngine;
using System;

/// <summary>
/// 脚本工具类，提供常见查询，排序，遍历等常用功能的函数（无论是统计还是协调业务逻辑）
/// </summary>
public class ScriptTool{

	public ScriptTool() {
	}

	/// <summary>
	/// 执行什么操作N次
	/// </summary>
	/// <param name="times"></param>
	/// <param name="action"></param>
	public static void Times(int times, System.Action<int> action) {
        // 检查输入
        if (action == null) {
            return;
        }

        for (int i = 0; i < times; i++) {
            action(i);
        }
	}

    /// <summary>
    /// 在范围内做什么操作
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="action"></param>
	public static void Range(int from, int to, System.Action<int> action) {
        if (action == null) {
            return;
        }
        // 求大小值
        // 正向 增 反向 减
        if (from < to) {
            for (int i = from; i <= to; i++) {
                action(i);
            }
        } else {
            for (int i = from; i >= to; i--) {
                action(i);
            }
        }
	}
}
