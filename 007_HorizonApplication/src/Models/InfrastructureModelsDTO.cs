/*
 * Defines plain data shapes that are serialized with Newtonsoft.Json. SerialModel is posted as the
 * body of the serial entrance lookup, MiniSerialEntranceInfo receives its reply, and
 * CreatedUserModel carries the outcome of user creation. AvatarUrls, Links, Self, Collection, User
 * and WoocommerceMeta together mirror a nested user JSON object, and their lowercase and
 * snake_case property names match its keys.
 */
using System;
using System.Collections.Generic;

namespace HorizonApplication.Models
{
    public class InfrastructureModels
    {
        /// <summary>
        /// Nested inside InfrastructureModels, so other files reach it by importing that class with
        /// using static.
        /// </summary>
        public class MiniSerialEntranceInfoModel
        {
            public int entranceId { get; set; }
            public int entranceDocId { get; set; }
        }
    }
    public class EntranceIdModel
    {
        public int entranceId { get; set; }
    }

    /// <summary>
    /// Serialized as {"serial": value} because Newtonsoft keeps the property name as written.
    /// </summary>
    public class SerialModel
    {
        public SerialModel(string serial)
        {
            this.serial = serial;
        }

        public string serial { get; set; }
    }

    /// <summary>
    /// Reply of the entrance lookup. GetSerialEntranceInfo also builds instances with negative ids
    /// (-3 or -100) to report failure, which RegisterGuaranteeAsync detects by entranceId &lt; 0.
    /// </summary>
    public class MiniSerialEntranceInfo
    {
        public int entranceId { get; set; }
        public int entranceDocId { get; set; }
        public DateTime? entranceDate { get; set; }
    }

    /// <summary>
    /// An Id below zero signals failure to RegisterGuaranteeAsync; UserServices sets -1 or -100.
    /// </summary>
    public class CreatedUserModel
    {
        public int Id { get; set; }
        public string? UserName { get; set; }

        public string? Password { get; set; }
    }

    /// <summary>
    /// The JSON keys are the digits 24, 48 and 96, which are not valid C# identifiers, so
    /// JsonProperty maps them onto underscore-prefixed properties.
    /// </summary>
    public class AvatarUrls
    {
        [Newtonsoft.Json.JsonProperty("24")]
        public string _24 { get; set; }

        [Newtonsoft.Json.JsonProperty("48")]
        public string _48 { get; set; }

        [Newtonsoft.Json.JsonProperty("96")]
        public string _96 { get; set; }
    }

    public class Collection
    {
        public string href { get; set; }
    }

    public class Links
    {
        public List<Self> self { get; set; }
        public List<Collection> collection { get; set; }
    }

    public class User
    {
        public int id { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public string description { get; set; }
        public string link { get; set; }
        public string slug { get; set; }
        public AvatarUrls avatar_urls { get; set; }
        /// <summary>
        /// Typed as object elements so that JSON values of any kind in meta can be held.
        /// </summary>
        public List<object> meta { get; set; }
        public bool is_super_admin { get; set; }
        public WoocommerceMeta woocommerce_meta { get; set; }
        public Links _links { get; set; }
    }

    public class Self
    {
        public string href { get; set; }
    }

    public class WoocommerceMeta
    {
        public string activity_panel_inbox_last_read { get; set; }
        public string activity_panel_reviews_last_read { get; set; }
        public string categories_report_columns { get; set; }
        public string coupons_report_columns { get; set; }
        public string customers_report_columns { get; set; }
        public string orders_report_columns { get; set; }
        public string products_report_columns { get; set; }
        public string revenue_report_columns { get; set; }
        public string taxes_report_columns { get; set; }
        public string variations_report_columns { get; set; }
        public string dashboard_sections { get; set; }
        public string dashboard_chart_type { get; set; }
        public string dashboard_chart_interval { get; set; }
        public string dashboard_leaderboard_rows { get; set; }
        public string homepage_layout { get; set; }
        public string homepage_stats { get; set; }
        public string task_list_tracked_started_tasks { get; set; }
        public string help_panel_highlight_shown { get; set; }
        public string android_app_banner_dismissed { get; set; }
    }
}
